/*
 * Shows a UI text label above the object and tints its renderer by how close the object appears to
 * the screen center and by the camera's overview factor. LateUpdate turns the viewport distance
 * into an intensity and hides everything when the text is empty or intensity squared is not above
 * 0.1337. SetVisible enables the label and tints the renderer. UpdateLabel sets the font alpha and
 * centers the label above the object in UI-scaled coordinates.
 */
using UnityEngine;

/**
 * @desc this class renders a label on an object. only works for ui text fields, not 3d labels.
 * @category user interface
 */

public class Highlight : MonoBehaviour {
  public UITextField  uitext;  
  private UIElement   uiElement;
  private CameraControl camControl;
  private float       intensity;
  
  public Color        highlightColor    = new Color( 0.5f, 1.0f, 0.0f );
  public float        height            = 1.0f;
  public float        distanceRange     = 0.1f;
  public bool              invertOverviewCameraAlphaMultiplier = false;
  public bool         use2DDistanceOnly = true;
  
  
  protected void Start ()
  {
    if (uitext != null)
      uiElement = uitext.GetComponent<UIElement>();
    camControl = CameraControl.GetInstance();
  }
  
	public void LateUpdate() {
    if (uitext == null || uitext.text.Length == 0){
      SetVisible(false);
      return;
    }
	  
    Vector3 screenPoint = Camera.main.WorldToViewportPoint( transform.position );
    if (use2DDistanceOnly)
      screenPoint.z = 0;
      
    // With use2DDistanceOnly the depth is zeroed, so only the on-screen offset from the viewport
    // center (0.5, 0.5) counts.
    float distance = Vector3.Distance(screenPoint, center);
    float overviewFactor = camControl.GetOverviewFactor();
    // Example with distanceRange 0.1 and overviewFactor 1: distance 0.05 gives 2 - 0.2, which
    // clamps to 1; distance 0.25 gives 0.4 - 0.2 = 0.2, so alpha 0.04 hides the label.
    intensity = distanceRange/distance * overviewFactor;
    // HACK
    if (invertOverviewCameraAlphaMultiplier){
      // In inverted mode distance only works as a cutoff: intensity is 1 - overviewFactor within
      // distanceRange and 0 beyond it.
      intensity = 1 - overviewFactor;
      if (distance > distanceRange)
        intensity = 0;
    }
    else
      intensity -= 0.2f; 
      
    intensity = Mathf.Clamp01(intensity);

    float alpha = intensity * intensity;
    // The threshold applies to the squared intensity, so the label shows only when intensity is
    // above about 0.366.
    SetVisible( alpha > 0.1337f );
	}
  
  private static Vector3 center = new Vector3( 0.5f, 0.5f, 0.0f );
  
  private void SetVisible( bool _visible )
  {
    if ( _visible )
    {
      uiElement.enabled = true;
      uitext.enabled = true;      
      if (GetComponent<Renderer>() != null){
        GetComponent<Renderer>().enabled = true;
        GetComponent<Renderer>().material.color = Color.Lerp(Color.white, highlightColor, intensity);
      }
      // update font color alpha
      UpdateLabel( intensity );      
    }
    else
    {
      if (uitext != null){
        uiElement.enabled = false;
        uitext.enabled = false;
      }
      if (GetComponent<Renderer>() != null)
        GetComponent<Renderer>().enabled = false;
    }
  }

  private void UpdateLabel( float _intensity ){
    // update font color
    Color fontColor = highlightColor;
    fontColor.a = _intensity * _intensity;
    uitext.fontColor = fontColor;
    
    // update position
    Vector3 pos = transform.position;
    // The height is in world units above the object's pivot.
    pos.y += height;
    Vector3 viewportPos = Camera.main.WorldToScreenPoint( pos );
    Rect viewportRect = new Rect( viewportPos.x, viewportPos.y, 0.0f, 0.0f );
    // Converts screen pixels into UI coordinates, then subtracts half the text dimension so the
    // label is centered on that point.
    viewportRect = UIScaleManager.ReverseApplyScaleInfo ( viewportRect );
    viewportPos.x = viewportRect.x;
    viewportPos.y = viewportRect.y;
    // normalize position and shift center
    viewportPos.x -= uitext.dimension.x/2.0f;
    viewportPos.y -= uitext.dimension.y/2.0f;

    uiElement.position = new Vector2( viewportPos.x, viewportPos.y );
  }
}
