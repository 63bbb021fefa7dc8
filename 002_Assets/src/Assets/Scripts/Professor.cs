/*
 * Lets the player click the professor character to get a random quest-dialog line. A static flag
 * set by the tutorial gates the click, and HideName toggles the name label.
 */
using UnityEngine;

public class Professor : MonoBehaviour, IFocusHandler {
	public static bool isEnabled = false;
	
	public int numRandomTexts = 17;

	public void OnUserClick() {
		if (!isEnabled) {
			Debug.LogWarning("pros is disabled by quest");
			return;
		}

		// The popup itself is shown later in OnGetFocus, once the focus manager grants focus.
		FocusManager.RequestFocus(this, FocusPriority.Low);
	}

	public void OnGetFocus() {
		FocusManager.ReleaseFocus(this);

		// This is counted before the checks below, so clicks that end up showing nothing still add
		// to the count.
		Game.GetSaveData().achievementData.numClickedProf++;

		MenuController menuCtrl = Game.GetMenuController();
		if (menuCtrl.GetPopup() != null || !ClickBehaviorZoomTo.isEnabled || MinigameManager.GetActiveGame() != null) {
			Debug.LogWarning("prof cannot be clicked now!");
			return;
		}

		// Random.Range with int bounds excludes the maximum, so with 17 texts the keys run from
		// PROF_0 to PROF_16.
		int random = Random.Range(0, numRandomTexts);
		menuCtrl.ShowPopup(PopupType.QuestDialog, PopupBehavior.ReopenIfAlreadyPresent);
		UITextField text = menuCtrl.GetPopup().GetComponentInChildren<UITextField>();
		text.SetLocalizedText("PROF_" + random);
	}

	public void HideName(bool _hide) {
		Highlight highlight = GetComponent<Highlight>();
		if (highlight != null && highlight.uitext != null) {
			highlight.uitext.gameObject.SetActive(!_hide);
		}
	}
}
