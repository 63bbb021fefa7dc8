using UnityEngine;

/**
 * @desc the core feature of the CameraControl class is to move object to a target ... but what about the target, do we just check for a transform component? no, we use an own class to handle the differnce between a free moving camera target and a fixed camera target (an occupied bed or operating table)
 * @category movement
 */
public class CameraTarget : MonoBehaviour {
  //////////////
  // settings //
  //////////////
  public Camera targetCamera;

  // static camera target settings
  public Vector3 rotation    = new Vector3( 30, 40, 0 );
  // dont change the z value, this is what the camera should be offsetted for by default
  public Vector3 offset      = new Vector3( 0, 1, -1 );

  // depending on the type, you can override the move speed
  public float   fadeSpeedTo    = -1;
  public float   fadeSpeedFrom  = -1;  



  //////////////
  // getters  //
  //////////////
  
  public Vector3 GetPosition()
  {
    // A linked camera overrides both position and rotation. The offset and rotation fields apply
    // only when targetCamera is null.
    if ( targetCamera != null ) {
      return targetCamera.transform.position;
    }   
    
    // The offset is added in world space and does not turn with the object.
    return gameObject.transform.position + offset;
  }
  
  public Vector3 GetRotation() 
  {
    if ( targetCamera != null ){
      return targetCamera.transform.eulerAngles;
    }     
    
    return rotation;
  }  
}
