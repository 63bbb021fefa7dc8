/*
 * Requests normal-priority focus for the configured zoom target.
 */
using UnityEngine;

public class ActionZoomToBox : QuestAction {
	
	public ClickBehaviorZoomTo box;

	public override void Execute () {
		FocusManager.RequestFocus(box, FocusPriority.Normal);
	}
}
