using UnityEngine;

/**
 * @desc this class provides an interface to drag the camera around!
 * @category movement
 */

[RequireComponent(typeof(CameraControl))]
public class CameraMove : MonoBehaviour, IFocusHandler {
  ////////////////
  // attributes //
  ////////////////
  private CameraControl camControl;

  // is the game currently waiting for user input to move the camera
  private bool              isActive = false;
  // bounding box for the camera
  public BoxCollider    cameraArea;
  /// <summary>
  /// (-1,-1) means no previous sample. The first sample of a drag yields a zero delta.
  /// </summary>
  private Vector2           oldPos = new Vector2( -1, -1 );
  private float             zoom = 0.0f;
  private Vector3           lastDelta = Vector3.zero;

  private float             zoomPercent = 0.0f;

  // when user releases mouse, multiply delta with this
  // (witch factor < 1 the movement gets delayed)
  public float              fadeoutIntensity = 0.9f;
  // when delta is lower than this, we assume that the camera is at rest
  public float              minMovement = 0.01f;
  // zooming speed
  public float              zoomSensitivity = 4.0f;
  // movement sensitivity configured in the editor
  public float              moveSensitivity = 20.0f;
  // min camera height, when camera is zoomed in completely
  public float              minHeight = 4;
  // max camera height, when camera is zoomed out completely
  public float              maxHeight = 13;	
  public float              zoomMovementScale = 0.2f;
 
  
  private static CameraMove instance;
  ////////////////////////////
  // initialization message //
  ////////////////////////////
  public static CameraMove GetInstance(){
    return instance;
  }
  public void Start() { 
    // The instance is set in Start, so GetInstance returns null before that. The last instance
    // started wins.
    instance = this;
    camControl = GetComponent<CameraControl>();
  }

  public void ResetDelta(){
    lastDelta = Vector3.zero;
  }
 
  public void EndDrag()
  {
    ReleaseFocus();
    // the starting time for the next session
    oldPos = new Vector2( -1, -1 );
  }
  
  public void OnEnable()
  {
	FingerGestures.OnFingerDragBegin += OnDragStart;
    FingerGestures.OnFingerUp += OnFingerUp;
    FingerGestures.OnPinchBegin += OnZoomStart;
    FingerGestures.OnPinchMove += OnZoom;
    FingerGestures.OnPinchEnd += OnZoomEnd;
  }
  
  public void OnDisable()
  {
	FingerGestures.OnFingerDragBegin -= OnDragStart;
    FingerGestures.OnFingerUp -= OnFingerUp;
    FingerGestures.OnPinchBegin -= OnZoomStart;
    FingerGestures.OnPinchMove -= OnZoom;
    FingerGestures.OnPinchEnd -= OnZoomEnd;
    ResetDelta();
  }
  
  //////////////
  // handling //
  /////////////
  
  // request focus when drag gesture starts
  public void OnDragStart( int _fingerIndex, Vector2 _fingerPos, Vector2 _startPos )
  {
    AskForFocus();        
  }
  
  private void AskForFocus(){
    // Drags and pinches only take focus while the camera is in overview.
    if (camControl.IsInOverview())
      FocusManager.RequestFocus(this, FocusPriority.CameraMovement);    
  }
  
  private void ReleaseFocus()
  {
    // Focus is only released when it was granted, since isActive is set only in OnGetFocus.
    if ( isActive )
      FocusManager.ReleaseFocus( this );
    
    isActive = false;
  }
  
  public void OnGetFocus()
  {
    isActive = true;
  }
  
  // callback when the user releases the finger
  public void OnFingerUp( int fingerIndex, Vector2 fingerPos, float timeHeldDown )
  {
    EndDrag();
  }
  
  public void Update()
  {
	if (!isActive) {
		const float ANIMATION_SPEED = 30.0f;
		float decaytime = Time.deltaTime * ANIMATION_SPEED * Time.timeScale;
		// The factor depends on frame time. At 30 fps decaytime is 1 and the factor equals
		// fadeoutIntensity (0.9). At 60 fps it is 1 - 0.1 * 0.5 = 0.95.
		float deceleration = 1.0f - (1.0f - fadeoutIntensity) * decaytime;
		lastDelta *= deceleration;
		// Squared values are compared, so no square root is needed. Below minMovement the glide
		// stops.
		if (lastDelta.sqrMagnitude < minMovement * minMovement) {
			lastDelta = Vector3.zero;
			return;
		}
		ApplyDelta(lastDelta);
		return;
	}

		
    Vector2 delta = GetMovementDelta();    
    
	zoomPercent = UpdateZoomPercent();
    // calculate movement
    delta *= -moveSensitivity;
	// Panning speed grows with height. With zoomMovementScale 0.2 the factor runs from 0.2 at
	// minHeight to 1.2 at maxHeight, so it never reaches zero.
	delta *=  zoomPercent + zoomMovementScale;
	  
    // goto viewport space
    Vector3 viewDelta = Camera.main.ScreenToViewportPoint( delta );
    // Screen y becomes world z and the pinch zoom becomes height, so drags pan over the ground and
    // pinches raise or lower the camera.
    viewDelta.z = viewDelta.y;
    viewDelta.y = zoom;
    // reset zoom
    zoom = 0.0f;
    
    // stop here when there is no movement
    if ( viewDelta == Vector3.zero )
      return;
    
    // align view space with the Y-rotation
    Quaternion rotNoXZ = Quaternion.identity;
    // Only the camera's yaw is kept, so its pitch does not tilt the pan into the ground.
    Vector3 angle   = rotNoXZ.eulerAngles;
    angle.y         = Camera.main.transform.rotation.eulerAngles.y;
    rotNoXZ.eulerAngles = angle;
    viewDelta = rotNoXZ * viewDelta;
    
    // This is kept so the movement glides on after release.
    lastDelta = viewDelta;
    ApplyDelta(viewDelta);
  }
  
  private void ApplyDelta(Vector3 _delta){
    // when at least one target is not set, skip
    if (cameraArea == null || camControl.moveTarget == null)
      return;
    // apply movement
    Transform target = camControl.moveTarget.gameObject.transform;
    target.Translate( _delta );
    
    // restrict movement to boundingbox
    target.position = cameraArea.ClosestPointOnBounds( target.position );
    
    // restrict height
    Vector3 pos = target.position;
    pos.y = Mathf.Clamp(pos.y, minHeight, maxHeight);
    target.position = pos;
  }
  
  private Vector2 GetMovementDelta()
  {
    // accept mouse clicks with the left button
    if ( Input.GetMouseButton( 0 ) ) {
      // A held left mouse button takes precedence over touches.
      return GetDelta( (int)Input.mousePosition.x, (int)Input.mousePosition.y );
    }
    else
    {      
      // only the first finger that touches the screen is allowed      
      foreach ( Touch touch in Input.touches )
      {
        if ( touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled )
          continue;
        
        return GetDelta( (int)touch.position.x, (int)touch.position.y );
      }
    }
    return new Vector2(0,0);
  }
  
  private Vector2 GetDelta( int newx, int newy )
  {
    Vector2 newPos = new Vector2( newx, newy );
    
    // initialize
    if ( oldPos.x == -1 && oldPos.y == -1 )
    {
      oldPos = newPos;
      return new Vector2( 0, 0 );
    }
    
    Vector2 delta = newPos - oldPos ;    
    oldPos = newPos;
    return delta;
  }
  
  private void OnZoomStart(Vector2 _fingerPos1, Vector2 _fingerPos2)
  {
    AskForFocus();
  }
  
  private void OnZoom(Vector2 _fingerPos1, Vector2 _fingerPos2, float _delta)
  {
    if (isActive)
      zoom = -_delta / Screen.width * zoomSensitivity;
    else
      zoom = 0f;
  }
  
  private void OnZoomEnd(Vector2 _fingerPos1, Vector2 _fingerPos2)
  {
    ReleaseFocus();
    zoom = 0.0f;    
  }

	private float UpdateZoomPercent() {
		Transform target = camControl.moveTarget.gameObject.transform;
		// With heights 4 and 13, y = 8.5 gives 0.5.
		return (target.position.y - minHeight)/(maxHeight - minHeight);
	}

	public float GetZoomPercent() {
		return zoomPercent;
	}
}
