/*
 * Moves the camera between linked objects on a swipe, but only for the component on the camera's
 * current target. OnSwipe stores the direction and requests focus. OnGetFocus follows this
 * object's GameObjectLinkedList, left to next and right to prev, or on up or down goes to
 * overviewTarget or the general overview. A static flag disables it globally.
 */
using UnityEngine;

/**
 * @desc controls dynamic zooming to objects on the same row. optionally an overview target can be defined. for more information about dynamic rows, see the GameObjectLinkedList class.
 * @category movement
 */

public class SwipeBehaviorZoomTo : MonoBehaviour, IFocusHandler {
  ////////////////
  // attributes //
  ////////////////
  public static bool isEnabled = true;
  public FingerGestures.SwipeDirection direction;
  public CameraTarget overviewTarget;
  
  // registration
  public void OnEnable()
  {
    FingerGestures.OnSwipe += OnSwipe;
  }
  
  public void OnDisable()
  {
    FingerGestures.OnSwipe -= OnSwipe;
  }

  
  public void OnSwipe( Vector2 _startPos, FingerGestures.SwipeDirection _direction, float _velocity ){
    CameraTarget target = CameraControl.GetInstance().currentTarget;
    // OnSwipe is a shared static event, so every enabled instance receives each swipe; this check
    // lets only the current target act.
    if (target.gameObject != gameObject)
      return;   
      
    if (!isEnabled){
      Debug.LogWarning("swipe behavior zoom to is globally disabled! skipping...");
      return;
    }
    direction = _direction;
    FocusManager.RequestFocus(this, FocusPriority.CameraMovement);
  }


  public void OnGetFocus(){
    FocusManager.ReleaseFocus(this);   
    // The global flag is checked again when focus is granted, so disabling it after the request
    // still prevents the move.
    if (!isEnabled){
      Debug.LogWarning("swipe behavior zoom to is globally disabled! skipping...");
      return;
    }
    // simulate move to target here
    CameraControl camControl = CameraControl.GetInstance();
    GameObjectLinkedList list = GetList( camControl );    
    if (direction == FingerGestures.SwipeDirection.Left && list != null){
      if (list.next != null)
        camControl.SetTarget( list.next );
    }
    if (direction == FingerGestures.SwipeDirection.Right && list != null){
      if (list.prev != null)
        camControl.SetTarget( list.prev );
    }
    if ( direction == FingerGestures.SwipeDirection.Up || direction == FingerGestures.SwipeDirection.Down ) {
      if (overviewTarget == null)
        camControl.Overview();
      else
        camControl.SetTarget( overviewTarget.gameObject );
    }
    // Resetting to None keeps a stale direction from being reused by a later focus grant.
    direction = FingerGestures.SwipeDirection.None; 
  }    
  
  
  /// <summary>
  /// Returns null when there is no main camera or no linked-list component, in which case left and
  /// right swipes do nothing.
  /// </summary>
  private static GameObjectLinkedList GetList( CameraControl _camControl ){
    
    if ( Camera.main != null ){      
      GameObject current = _camControl.currentTarget.gameObject;
      if (current == null)
        return null;               
      return current.GetComponent<GameObjectLinkedList>();
    }
    
    return null;
  }   
}
