using UnityEngine;

/**
 * @desc a place a TargetFollower walks to
 * @category ai
 */
public class TargetObject : MonoBehaviour {
  // units per second the follower moves with to reach this target
  public float moveSpeed = 1.0f;
}
