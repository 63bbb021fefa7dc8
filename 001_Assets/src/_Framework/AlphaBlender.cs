/*
 * Fades a mesh's material alpha every frame, either pulsing it up and down or deriving it from how
 * far the main camera is from a child box collider. Update picks the alpha by mode, disables the
 * MeshRenderer when alpha drops below minAlpha, and otherwise writes that alpha into the material
 * colors. In Static mode alpha keeps whatever value it last had.
 */
using System.Linq;
using UnityEngine;

/**
 * @desc Enables Alpha Blending of a MeshObject/DBC Group
 * @category effects
 */
 
public enum AlphaMode
{
  Static,                       // alpha unchanged
  Pulse,                        // alpha changes over time
  CameraFade                    // fades in/out when camera gets in a range
}

public class AlphaBlender : MonoBehaviour
{
  //////////////
  // settings //
  //////////////
  public AlphaMode              mode;    
  
  //////////////
  // fade in/out area for the camera fade mode
  public float                  minSqDist = 15.0f;
  /// <summary>
  /// Both limits are squared distances, because they are compared with Bounds.SqrDistance; alpha
  /// ramps linearly from 0 at minSqDist to 1 at maxSqDist.
  /// </summary>
  public float                  maxSqDist = 60.0f;
  
  //////////////
  // attributes //
  ////////////////
  private MeshRenderer          mesh;
  private float                 alpha = 1.0f;
  
  // pulse mode
  private float                 pulseDelta = 0.01f;
  // application
  private float                 minAlpha = 0.01f;
    
  public void Start()    
  {
    mesh = (MeshRenderer)GetComponent( typeof(MeshRenderer) );
  }
 
   
  public void Update()
  {    
    switch ( mode )
    {
      case AlphaMode.Pulse:
        // The step is scaled by timeScale, not deltaTime, so the pulse speed is per frame and it
        // stops while timeScale is 0.
        alpha += pulseDelta * Time.timeScale;  
        // On overshoot the direction flips and alpha is clamped, e.g. 0.995 + 0.01 = 1.005 becomes
        // 1 with pulseDelta now -0.01.
        if ( alpha > 1.0f || alpha < 0.0f )
        {
          pulseDelta *= -1.0f;      
          alpha = Mathf.Min(1.0f, alpha);
          alpha = Mathf.Max(0.0f, alpha);
        }   
        break;
    
      case AlphaMode.CameraFade:
        Vector3 camPos = Camera.main.transform.position;
        float dist = GetDistanceToBoundingBox(camPos);
        // Example: a squared distance of 37.5 gives (37.5 - 15) / (60 - 15) = 0.5.
        alpha = (dist - minSqDist)/(maxSqDist - minSqDist);
        alpha = Mathf.Min(1.0f, alpha);
        alpha = Mathf.Max(0.0f, alpha);
        break;
    }

    // Below minAlpha the renderer is switched off and the materials are left unchanged.
    mesh.enabled = (alpha >= minAlpha);   
    if ( alpha >= minAlpha )
      ApplyAlpha( alpha  );
  }
  
  private void ApplyAlpha( float _alpha )
  {
    // check if the object has multiple materials attached  
    if ( GetComponent<Renderer>().materials.Length > 0 ) {
      for ( int i=0; i < GetComponent<Renderer>().materials.Length; i++ ) {
        Color color = GetComponent<Renderer>().materials[i].color;
        color.a = _alpha;
        GetComponent<Renderer>().materials[i].color = color;
      }
    }
    else {
      Color color = GetComponent<Renderer>().material.color;
      color.a = _alpha;
      GetComponent<Renderer>().material.color = color;
    }
  }
  
  private float GetDistanceToBoundingBox( Vector3 _point ){
    // Without a child BoxCollider the result is 0, which CameraFade clamps to alpha 0, so the mesh
    // is hidden.
    Collider col = (BoxCollider)GetComponentInChildren( typeof(BoxCollider) );
    if (col == null){
      print("alpha object has no box collider! we cant use the mesh bounding box here because the bbox is not considering scaling correctly");
      return 0;
    }
    return col.bounds.SqrDistance( _point );
  }  
  
}
