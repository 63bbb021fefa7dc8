using UnityEngine;

/**
 * @desc this class detects MouseUp/FingerUp events and raycasts into the scene. returns clicked object (which must have a box-collider) and/or further information
 * @category movement
 */
 
public class ClickRayCast : MonoBehaviour {
  ////////////////
  // attributes //
  ////////////////
  // max movement (to verify that a tap is a click)
  private static float         MAX_MOVE_DIST       = 16.0f; 
  // when mouse is down or when touch "began", we store the current object here
  private static GameObject    downObject;
  // screen position of the down event (needed to check if something was moved between)
  private static Vector2       downScreenPos;
  /// <summary>
  /// This is shared and overwritten by every GetObjectUnderPoint call, so GetHitInfo reflects the
  /// latest raycast from any caller.
  /// </summary>
  private static RaycastHit    hitInfo;

  public void OnEnable()
  {
    FingerGestures.OnFingerDown += OnFingerDown;
    FingerGestures.OnFingerUp += OnFingerUp;
  }
  
  public void OnDisable()
  {
    FingerGestures.OnFingerDown -= OnFingerDown;
    FingerGestures.OnFingerUp -= OnFingerUp;
  }
  
  private void OnFingerDown( int fingerIndex, Vector2 fingerPos )
  {
    // Only the first finger takes part in clicks.
    if ( fingerIndex != 0 ) {
      Debug.Log( "wrong finger down in click raycast (only first finger is allowed)");
      return;
    }
    
    downObject = GetObjectUnderPoint( fingerPos.x, fingerPos.y );
    downScreenPos = fingerPos;
  }
   
  private void OnFingerUp( int fingerIndex, Vector2 fingerPos, float timeHeldDown )
  {
    if ( fingerIndex != 0 ){      
      Debug.Log( "wrong finger up (only the first finger is allowed)");
      return;
    }
      
    // check if finger was moved during down and up => abort
    Vector2 delta = fingerPos - downScreenPos;
    // calculate max distance in pixels
    float maxScreenDistance = Screen.width/1024.0f * MAX_MOVE_DIST;
    if ( delta.sqrMagnitude > maxScreenDistance * maxScreenDistance )
      return;
    
    GameObject obj = GetObjectUnderPoint( fingerPos.x, fingerPos.y );
    // only if new and old object are the same, the object was really activated (only up showed same result as down is not enough)
    if ( downObject != null && obj == downObject )
      OnObjectActivated( obj );
    else
      OnNothingClicked();
    
  }
  
  
  ////////////
  // states //
  ////////////
  
  protected virtual void OnObjectActivated( GameObject _obj )
  {
    Debug.Log( "clicked object: " + _obj);
    
    // execute action defined
    _obj.SendMessage("OnUserClick",SendMessageOptions.DontRequireReceiver);    
  }
  
  protected virtual void OnNothingClicked ()
  {
    Debug.Log( "nothing clicked" );
  }
  
  
  
  ////////////
  // static //
  ////////////
  
  public static GameObject GetObjectUnderPoint( float _x, float _y )
  {
    Ray ray = Camera.main.ScreenPointToRay(new Vector3( _x, _y, 0 ));
    
    float distance = 100.0f;
    // Only layer 8 is hit, within 100 units of the camera.
    LayerMask layer = 1 << 8; // standard layerMask
    bool hit = Physics.Raycast(ray, out hitInfo, distance, layer);
    
    if ( hit ){
      GameObject gameObject = hitInfo.collider.gameObject;
      if (gameObject != null)
      {
        // get root object, because the touched object is just a dummy "virtual" object
        GameObject rootObject = gameObject.transform.parent.gameObject;
        return rootObject;
      }
    }
    
    return null;    
  }
  
  public static GameObject GetDownObject()
  {
    return downObject;
  }  
  
  public static RaycastHit GetHitInfo() 
  {
    return hitInfo;
  }
}
