using UnityEngine;

/**
 * @desc moves its object to a TargetObject and stays there for a while, then it needs a new target
 * @category ai
 */
public class TargetFollower : MonoBehaviour {
  // the previous target
  [HideInInspector]
  public TargetObject lastTarget;
  public bool         DEBUG          = false;
  // how long to stay at a target before a new one is needed
  public float        waitTime       = 3.0f;
  // the target counts as reached within this distance
  public float        reachDistance  = 0.05f;

  private TargetObject currentTarget;
  private float        waited        = 0;

  public TargetObject target
  {
    get { return currentTarget; }
    set {
      if ( value != currentTarget ) {
        lastTarget    = currentTarget;
        currentTarget = value;
        if (DEBUG)
          print("(" + gameObject + ") -> new target: " + value + "  last target: " + lastTarget);
      }
      Reset();
    }
  }

  public void Update()
  {
    if ( target == null )
      return;

    Vector3 goal = target.transform.position;
    float distance = Vector3.Distance( transform.position, goal );
    if ( distance > reachDistance ) {
      float step = target.moveSpeed * Time.deltaTime;
      transform.position = distance <= step ? goal : Vector3.Lerp( transform.position, goal, step / distance );
    }

    if ( IsAtTarget() )
      waited += Time.deltaTime;
    else
      waited = 0;
  }

  public bool IsAtTarget()
  {
    return target != null && Vector3.Distance( transform.position, target.transform.position ) <= reachDistance;
  }

  public bool NeedsNewTarget()
  {
    return target == null || ( IsAtTarget() && waited >= waitTime );
  }

  // restarts the waiting at the target
  public void Reset()
  {
    waited = 0;
  }

  public void TeleportNow()
  {
    if ( target != null )
      transform.position = target.transform.position;
  }
}
