/*
 * Toggles a door between open and closed on click, playing the "open" or "close" clip that Awake
 * registers. The toggle runs in OnGetFocus, which releases focus first and ignores the click while
 * any animation is playing. Awake applies openAtStart through SetOpen.
 */
using UnityEngine;

/**
 * @desc a door component
 * @category static object, door
 */

public class Door : MonoBehaviour, IFocusHandler
{
  public bool     openAtStart = false;
  
  private bool    open    = false;
  
  public void SetOpen( bool _open )
  {
		
   // The sound plays only on a real state change, so Awake with openAtStart false is silent, while
   // true plays the open sound.
   if ( open != _open )
  {
      ESound soundAction = (_open ) ? ESound.DoorOpen : ESound.DoorClose;
      SoundPlayer.Instance.Play(soundAction, transform.position);
  }
    open        = _open;
    UpdateMesh();
  }
  
  public bool GetOpen()
  {
    return open;
  }
  
  public AnimationClip animOpen;
  public AnimationClip animClose;
  
  public void Awake()
  {    
    if ( GetComponent<UnityEngine.Animation>() != null ) 
    {
      if ( animOpen != null ) {
        GetComponent<UnityEngine.Animation>().AddClip( animOpen, "open" );
      }
    
      if ( animClose != null ) {
        GetComponent<UnityEngine.Animation>().AddClip( animClose, "close" );
      }
    }
    
    SetOpen( openAtStart );      
  }
  
  private void UpdateMesh()
  {
    if ( GetComponent<UnityEngine.Animation>() == null )
      return;
    
    string aniName = (open) ? "open" : "close";
    GetComponent<UnityEngine.Animation>().Play( aniName );
  }
  
  public  void OnUserClick()                                                    
  {
    FocusManager.RequestFocus( this, FocusPriority.InteractiveObject );
  }
  
  public void OnGetFocus(){
    FocusManager.ReleaseFocus( this );
    // do not toggle while animating
    if ( GetComponent<UnityEngine.Animation>() != null && GetComponent<UnityEngine.Animation>().isPlaying )
      return;
    SetOpen( !open );
  }
  
  // sets door to the last animation frame, this can be used when to precalc large maps 
  public void SkipAni()
  {    
    string aniName = (open) ? "open" : "close";
    // Jumps the current clip to its end, and Sample applies that pose right away; this needs an
    // Animation component.
    GetComponent<UnityEngine.Animation>()[aniName].time = GetComponent<UnityEngine.Animation>()[aniName].length;
    GetComponent<UnityEngine.Animation>().Sample();
  }
}
