using UnityEngine;

/**
 * @desc forwards a custom event to a callback on a target object, together with user data
 * @category event handling
 */
 
[System.Serializable]
public class EventInfo {
  public EventListener  caller;  
  public EventData      userData;
}

[System.Serializable]
public class EventData {
  public string stringData;
  public int    intData;  
}

public class EventListener : MonoBehaviour {
  
  public GameObject    target;
  // when target is not set, the object is looked up by this name
  public string        targetByUniqueName;
  public CustomEvent   eventType;
  // this function is called on the target to resolve the event
  public string        callback;
  
  public EventData     userData;
  
  // executes the callback function on the target when the event type matches
  public void HandleEvent( CustomEvent _eventType )
  {
    // The lookup by name runs only while target is null. A found object is kept.
    if ( target == null )
      target = GameObject.Find( targetByUniqueName );
    
    // A mismatched event type also logs the warning. RequireReceiver makes Unity report a target
    // without the callback method.
    if ( target != null && callback != null && eventType == _eventType ) {
      EventInfo info    = new EventInfo();
      info.caller       = this;
      // The receiver gets this same EventData instance, not a copy.
      info.userData     = userData;
      target.SendMessage( callback, info, SendMessageOptions.RequireReceiver );
    }
    else {
      Debug.LogWarning("cannot handle event");
    }

  }  
}
