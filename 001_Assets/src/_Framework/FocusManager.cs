using System.Collections.Generic;
using UnityEngine;

/**
 * @desc collects the focus requests of a frame and grants the best one at the end of the frame
 * @category framework
 */

public static class FocusManager {
  // requests of the current frame
  private static List<FocusObject> requests = new List<FocusObject>();
  // the handler holding the focus until it releases it
  private static FocusObject current;
  private static Resolver resolver;

  public static bool locked { get; private set; }

  public static void SetLocked( bool _locked ) {
    locked = _locked;
  }

  public static void RequestFocus( IFocusHandler _handler, FocusPriority _priority ) {
    RequestFocus( _handler, _priority, 0 );
  }

  public static void RequestFocus( IFocusHandler _handler, FocusPriority _priority, int _zIndex ) {
    // nothing is granted while locked, and nothing below the holder: a UI object pressed over the world wins over the world behind it
    if ( locked || ( current != null && current.component != null && (int)_priority < current.priority ) )
      return;

    if ( resolver == null )
      resolver = new GameObject( "FocusManager" ).AddComponent<Resolver>();

    FocusObject request = requests.Find( r => (object)r.component == _handler );
    if ( request == null ) {
      request = new FocusObject();
      request.component = (MonoBehaviour)_handler;
      requests.Add( request );
    }
    request.priority = (int)_priority;
    request.zIndex = _zIndex;
  }

  public static void ReleaseFocus( IFocusHandler _handler ) {
    if ( current != null && (object)current.component == _handler )
      current = null;

    requests.RemoveAll( r => (object)r.component == _handler );
  }

  // called at the end of the frame
  private static void Resolve() {
    // a destroyed holder counts as released
    if ( current != null && current.component == null )
      current = null;

    FocusObject best = null;
    if ( !locked && current == null ) {
      // higher priority wins, then higher zIndex, then the earliest request
      foreach ( FocusObject request in requests ) {
        if ( request.component == null )
          continue;
        if ( best == null || request.priority > best.priority || ( request.priority == best.priority && request.zIndex > best.zIndex ) )
          best = request;
      }
    }
    requests.Clear();

    if ( best != null ) {
      current = best;
      ((IFocusHandler)best.component).OnGetFocus();
    }
  }

  private class Resolver : MonoBehaviour {
    public void LateUpdate() {
      Resolve();
    }
  }
}
