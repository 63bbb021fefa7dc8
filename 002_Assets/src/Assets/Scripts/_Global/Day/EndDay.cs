using UnityEngine;

/*
 * Attached to the clock (or bell) to show the "Day end popup" when the user clicks on it
 */
public class EndDay : MonoBehaviour, IFocusHandler {

	private UITextField text;

	public GameObject exclamationMark; // red circle behind the clock

	private void Start() {
		text = GetComponentInChildren<UITextField>();
	}

	private void Update () {

		// Toggled only when the state differs, so SetActive is not called every frame.
		if (DayCycle.isEnabled != text.gameObject.activeSelf) {
			text.gameObject.SetActive(DayCycle.isEnabled);
		}

		// GetTimeHours counts from the day start. Adding 8 and comparing with 16 means past 16:00,
		// using hours fixed here rather than DayCycle's fields.
		bool visible = DayCycle.isEnabled && Game.GetMenuController().isIngame && Game.GetDayCycle().GetTimeHours() + 8f > 16f;
		if (visible != exclamationMark.activeSelf) {
			exclamationMark.SetActive(visible);
		}
	}

	public void OnUserClick () {

		if (!DayCycle.isEnabled) {
			Debug.LogWarning("day cycle and dayend are disabled by quest");
			return;
		}
		
		FocusManager.RequestFocus(this, FocusPriority.Normal);
	}

	public void OnGetFocus () {

		FocusManager.ReleaseFocus(this);
		MenuController.ClosePopup();

		// DayCycle.Update picks up this flag and shows the day end popup.
		Game.GetDayCycle().dayEnded = true;
	}
}
