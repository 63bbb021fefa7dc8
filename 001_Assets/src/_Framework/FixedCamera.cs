using UnityEngine;

/**
 * @desc component to control fixed camera positions. fixed cameras can be used to iterate the scene, they are used in the camera control
 * @category movement
 */

public enum FixedCameraTransition {
  Fade,
  NoFade
}

/// <summary>
/// This guarantees that the CameraTarget lookup in the NoFade path finds a component.
/// </summary>
[RequireComponent(typeof(CameraTarget))]
public class FixedCamera : MonoBehaviour {
  
  /////////////
  // actions //
  /////////////
  
  // animated transition for camera
  public void Activate( FixedCameraTransition _transition )
  {
    switch ( _transition ) {
      // 1. fade to camera target
      case FixedCameraTransition.Fade:
      {
        // Fade hands the GameObject to SetTarget. NoFade jumps straight to the CameraTarget
        // component.
        CameraControl.GetInstance().SetTarget( gameObject );
        break;
      }
      case FixedCameraTransition.NoFade:
      {
        CameraTarget camTarget = gameObject.GetComponent<CameraTarget>();
        CameraControl.GetInstance().InstantlySetTarget( camTarget );
        break;
      }
    }
  }

 public void Deactivate( FixedCameraTransition _transition ){
   switch ( _transition ) {
      case FixedCameraTransition.Fade:
      {
        // fade back to overview
        CameraControl.GetInstance().Overview();
        break;
      }        
     case FixedCameraTransition.NoFade:
     {
        // instant back to overview
        CameraControl.GetInstance().InstantlySetTarget( CameraControl.GetInstance().moveTarget );
        break;
     }
    }
  }
  
}
