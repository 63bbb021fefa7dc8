/*
 * On a user click it requests focus and, once granted, points the camera at this object and
 * releases focus.
 */
using UnityEngine;

public class ClickBehaviorZoomTo : MonoBehaviour, IFocusHandler {

  public static bool isEnabled = true;

  public void OnUserClick()
  {
    if (!isEnabled){
      Debug.LogWarning("click behavior zoom to is globally disabled! skipping...");
      return;
    }
    print("clicked on object with click behavior zoom to");
    FocusManager.RequestFocus( this, FocusPriority.InteractiveObject );
  }
  
  public void OnGetFocus(){
    CameraControl.GetInstance().SetTarget( gameObject );
    FocusManager.ReleaseFocus(this);
  }
}
