using System.Linq;
using UnityEngine;

/**
 * @desc this object is stored within the focus manager to allow mapping of objects to the current focus
 * @category framework
 */

// nothing special => wrapper for component and priority
[System.Serializable]
public sealed class FocusObject {
  // this is the sort criteria for the focus manager
  public int priority;
  public MonoBehaviour component;
  // this is the drawing order
  public int zIndex;

  /// <summary>
  /// All three fields are included, so a logged entry shows both its sort order and its drawing
  /// order.
  /// </summary>
  public override string ToString () {
    return "FocusObject: " + component + " priority=" + priority + " zIndex=" + zIndex;
  }
}
