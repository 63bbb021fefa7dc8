/*
 * Runs the tutorial quest chain on top of QuestHandler. Each quest change is written to the save
 * data. Reaching configured quest ids switches on zooming clicks, the day cycle, the professor and
 * the full item set. Hints go straight into hintText. Popup text is only recorded, and Update
 * shows it once no news popup is visible. OnContinue closes that dialog and hands control back to
 * the base quest flow.
 */
using UnityEngine;

public class PetworldTutorial : QuestHandler {
	public UITextField hintText;

	public int questIdClickEnabled;
	public int questIdEndDayEnabled;
	public int questIdAllItemsEnabled;
	public int questIdProfEnabled;
	public Popup popupPrefab;
	public GameObject itemPrefabNormal;
	public GameObject itemPrefabTutorial;

	public const int lastQuest = 22;

	private Popup popup;

	string locaId;
	bool showPopup = false;

	protected override void RenderPopup(string _locaId) {
		locaId = _locaId;
		showPopup = true;
	}

	/// <summary>
	/// Polls every frame, so a popup requested while news is showing waits until the news closes.
	/// Once shown, popup stays set, so the dialog opens only once until OnContinue clears it.
	/// </summary>
	private void Update() {
		if (!showPopup || NewsPopup.IsVisible()) {
			return;
		}

		hintText.SetText(string.Empty);

		if (popup == null) {
			Game.GetMenuController().ShowPopup(PopupType.QuestDialog, PopupBehavior.SkipIfAlreadyPresent);
			popup = Game.GetMenuController().GetPopup();

			UITextField popupText = popup.GetComponentInChildren<UITextField>();
			popupText.SetLocalizedText(locaId);
		}
	}

	protected override void RenderHint(string _locaId) {
		showPopup = false;
		hintText.SetLocalizedText(_locaId);
	}

	public override void SetQuestActive(int _id, QuestState _state) {
		if (hintText != null) {
			hintText.SetText(string.Empty);
		} else {
			Debug.LogError("hintText is null. check if it is assigned correctly in the QuestList isntance (the text object is inside ui_ingame!)");
		}
		
		Game.GetSaveData().tutorialQuestId = _id;
		Game.GetSaveData().tutorialQuestState = _state;

		base.SetQuestActive(_id, _state);

		// Each flag is a plain threshold comparison, so going back to an earlier quest id switches
		// the feature off again.
		ClickBehaviorZoomTo.isEnabled = (_id >= questIdClickEnabled); 
		DayCycle.isEnabled = (_id >= questIdEndDayEnabled); 
		Professor.isEnabled = (_id >= questIdProfEnabled);

		if (_id >= questIdAllItemsEnabled) {
			Game.UpdateInventoryItems();
		}
	}

	protected override void NextQuest() {
		base.NextQuest();
		
		Game.Save();
		Game.SetIngameStoreButton(IsActive());
	}
	
	public void OnContinue(EventInfo _info) {
		showPopup = false;
		popup = null;

		MenuController.ClosePopup();
		base.Continue();
	}

	public GameObject GetItemPrefab() {
		int _tutorialQuestId = Game.GetSaveData().tutorialQuestId;
		// Reads the saved quest id rather than the active quest, so it follows whatever
		// SetQuestActive last stored.
		return _tutorialQuestId >= questIdAllItemsEnabled ? itemPrefabNormal : itemPrefabTutorial;
	}

	public bool IsActive() {
		Quest currentQuest = GetActiveQuest();
		// Having no active quest, or an id of lastQuest or higher, counts as finished; NextQuest
		// passes this result to the store button.
		return currentQuest != null && currentQuest.id < lastQuest;
	}
}
