/*
 * Becomes fulfilled once after the object is clicked and granted focus; reading it clears the
 * flag, so each click satisfies a single check.
 */
using UnityEngine;

public class ConditionClickObject : QuestCondition, IFocusHandler {

	private bool clicked;

	public override bool IsFulfilled() {
		
		if (clicked) {
			
			clicked = false;
			return true;
		}

		return false;
	}

	public void OnUserClick () {
		FocusManager.RequestFocus(this, FocusPriority.Normal);
	}
	
	public void OnGetFocus () {

		FocusManager.ReleaseFocus(this);
		clicked = true;
		
		Debug.Log("ConditionClickObject: clicked is true for: "+ gameObject.name);
	}
}
