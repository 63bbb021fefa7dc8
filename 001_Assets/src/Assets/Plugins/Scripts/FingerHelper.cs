/*
 * Turns Unity touch and mouse input into four callbacks (down, up, move and hold) that subclasses
 * override. A subclass calls UpdateFingers once per frame. That call walks the current touches by
 * finger id and keeps a down flag and last position for each finger, so a callback fires only for
 * a finger that went down. It then polls mouse buttons 0 and 1 and reports them under finger index
 * 0 and 1. Touch and mouse state are kept apart, and GetFingerPos reads only the touch positions.
 */
using System;

using UnityEngine;

public class FingerHelper : MonoBehaviour {
	// mouse stuff    
	private Vector2 mousePos = Vector2.zero;  // Current mouse position on screen.
    private Vector2 lastMousePos = Vector2.zero; // Last mouse position on screen.
	
	// touch stuff
	private bool[] fingerDown = new bool[5];
	private Vector2[] lastFingerPos = new Vector2[5];
	
	//------------------------------------------------------------------------
	
	// must be called in Update of child class
	protected void UpdateFingers() {
		//check for touches
		{
			Touch touch;
			for(int i = 0; i < Input.touches.Length; i++ ) {
                try {
				    touch = Input.touches[i];
				    int fingerId = touch.fingerId;

				    if( fingerId >= fingerDown.Length ) {
					    Debug.LogWarning("FingerHelper touch limit reached");
					    continue;
				    }
					
				    switch( touch.phase ) {
				        case TouchPhase.Began:
					        // A Began for a finger already marked down is ignored, so OnFingerDown
					        // fires once per press.
					        if (!fingerDown[fingerId]) {
						        OnFingerDown(fingerId, touch.position);
						        
						        fingerDown[fingerId] = true;
						        lastFingerPos[fingerId] = touch.position;
					        }
					    break;
					    
				        case TouchPhase.Canceled:
				        case TouchPhase.Ended:
					        if (fingerDown[fingerId]) {
						        OnFingerUp(fingerId, touch.position);
						        
						        fingerDown[fingerId] = false;
					        }
					    break;
					    
				        case TouchPhase.Moved:
					        if (fingerDown[fingerId]) {
						        // The delta is taken before the last position is overwritten
						        // below; e.g. a last position of (100,200) and a current one of
						        // (110,195) give (10,-5).
						        OnFingerMove(fingerId, touch.position, touch.position - lastFingerPos[fingerId]);
					        }
					    break;
					    
				        case TouchPhase.Stationary:
					        if (fingerDown[fingerId]) {
						        OnFingerHoldDown(fingerId, touch.position);
					        }
					    break;
				    }

				    // Runs for every phase, including Ended and Canceled, so the last position of
				    // a lifted finger stays readable through GetFingerPos.
				    lastFingerPos[fingerId] = touch.position;
                }
                catch(Exception e) {
                    Debug.LogError("untiy exception in FingerHelper.UpdateFingers! (see below)");
                    Debug.LogException(e);
                }
			}
		}
		
		mousePos.x = Input.mousePosition.x;
		mousePos.y = Input.mousePosition.y;
        
		CheckMouseButton(0);
		CheckMouseButton(1);
				
        lastMousePos = mousePos;
	}
	
	/// <summary>
	/// At most one callback per button per frame: a press takes precedence over a release, and a
	/// release over holding.
	/// </summary>
	private void CheckMouseButton( int _button ) {
		if(Input.GetMouseButtonDown( _button )) {
            OnFingerDown(_button, mousePos);

		}
		else if(Input.GetMouseButtonUp( _button )) {
            OnFingerUp(_button, mousePos);
		}
		else if(Input.GetMouseButton( _button )) {
			// Compared with the position stored by the previous UpdateFingers call: unchanged
			// means hold, otherwise move with the difference as delta.
			if( lastMousePos == mousePos ) {
                OnFingerHoldDown(_button, mousePos);
			}
			else {
                OnFingerMove(_button, mousePos, mousePos - lastMousePos);
			}		
		}	
	}
	
	// Callbacks
	
	protected virtual void OnFingerDown ( int _fingerIndex, Vector2 _position ) {}
	
	protected virtual void OnFingerUp ( int _fingerIndex, Vector2 _position ) {}
	
	protected virtual void OnFingerMove ( int _fingerIndex, Vector2 _position, Vector2 _delta ) {}
	
	protected virtual void OnFingerHoldDown ( int _fingerIndex, Vector2 _position ) {}
	
	// get finger pos (mouse supported)
	protected Vector2 GetFingerPos( int _fingerIndex ) {
		
		if( _fingerIndex >= lastFingerPos.Length ) {
			Debug.LogWarning("fingerpos returned Vector2.zero because finger Index was out of bounds: " + _fingerIndex + " of " + lastFingerPos.Length);
			return Vector2.zero;
		}

        return lastFingerPos[_fingerIndex];
    }
}
