using UnityEngine;

// lets the player push the play ball: a finger pressed on the ball takes the focus, dragging pushes it over the ground
public class FingerForce : MonoBehaviour, IFocusHandler
{
	// force per pixel of finger movement
	public float force = 1.0f;
	
	private bool hasFocus = false;
	
	
	public void OnEnable()
	{
		FingerGestures.OnFingerDown += OnFingerDown;
		FingerGestures.OnFingerDragMove += OnFingerDragMove;
		FingerGestures.OnFingerUp += OnFingerUp;
	}
	
	public void OnDisable()
	{
		FingerGestures.OnFingerDown -= OnFingerDown;
		FingerGestures.OnFingerDragMove -= OnFingerDragMove;
		FingerGestures.OnFingerUp -= OnFingerUp;
	}
	
	private void OnFingerDown( int _fingerIndex, Vector2 _fingerPos )
	{
		if( _fingerIndex == 0 && ClickRayCast.GetObjectUnderPoint( _fingerPos.x, _fingerPos.y ) == gameObject )
		{
			FocusManager.RequestFocus( this, FocusPriority.CameraItem );
		}
	}
	
	public void OnGetFocus()
	{
		hasFocus = true;
	}
	
	private void OnFingerDragMove( int _fingerIndex, Vector2 _fingerPos, Vector2 _delta )
	{
		if( !hasFocus || _fingerIndex != 0 )
		{
			return;
		}
		
		// screen directions on the ground, as the camera looks at it
		Quaternion cameraYaw = Quaternion.Euler( new Vector3( 0, Camera.main.transform.eulerAngles.y, 0 ) );
		GetComponent<Rigidbody>().AddForce( cameraYaw * new Vector3( _delta.x, 0, _delta.y ) * force );
	}
	
	private void OnFingerUp( int _fingerIndex, Vector2 _fingerPos, float _timeHeldDown )
	{
		if( _fingerIndex == 0 )
		{
			ReleaseFocus();
		}
	}
	
	public void ReleaseFocus()
	{
		FocusManager.ReleaseFocus( this );
		hasFocus = false;
	}
}
