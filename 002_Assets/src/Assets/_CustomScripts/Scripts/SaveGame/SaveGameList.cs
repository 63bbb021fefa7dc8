/*
 * Drives the save-slot menu. On start it checks which slot files exist; if none do it starts a new
 * game in the first slot, otherwise it fills each slot's button with the saved name and day.
 * Selecting an empty slot creates a game there, and selecting a filled one loads it. Deleting goes
 * through a confirm popup that remembers the slot in markedForDeletion, then rescans the slots.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class SaveGameSlot
{
	public string fileName;

	public UIButton button;
	public UIButton deleteButton;
	public UITextField stars;
	
	public string name;
	public string locaId;
	[HideInInspector]
	public bool isEmpty = true;
}

public class SaveGameList : MonoBehaviour
{
	public SaveGameSlot[] slots;
	public SaveGameSlot markedForDeletion;

	public UIElement confirmDeletePopup;

	public void Awake()
	{
		// The menu is shifted aside by 1000 until Start has scanned the slots one frame later.
		GetComponent<UIElement>().position.x += 1000;
	}

	public IEnumerator Start()
	{
		//dont destroy while in an anim
		yield return null;

		FindEmptySlots();

		GetComponent<UIElement>().position.x -= 1000;
		Utils.SetActiveRecursively(confirmDeletePopup.gameObject,false);
	}


	void FindEmptySlots()
	{
		//find out if a save has to be made
		int numUsedSlots = 0;
		foreach (SaveGameSlot slot in slots)
		{
			slot.isEmpty = !SaveGameManager.DoesFileExist(slot.fileName);
			if (!slot.isEmpty)
				numUsedSlots++;
		}

		// With no saves at all the list is skipped and a new game starts in slot 0; this also
		// happens right after the last save is deleted.
		if (numUsedSlots == 0)
		{
			CreateNewGame(slots[0]);
			return;
		}

		BuildList();
	}

	private void BuildList()
	{
		//generate slots
		foreach (SaveGameSlot slot in slots)
		{
			Utils.SetActiveRecursively(slot.deleteButton.gameObject,!slot.isEmpty);
			Utils.SetActiveRecursively(slot.stars.transform.parent.gameObject,!slot.isEmpty);
			

			UITextField tf = slot.button.gameObject.GetComponentInChildren<UITextField>();

			if (slot.isEmpty)
			{
				tf.SetLocalizedText("SAVESLOT_EMPTY");
				slot.name = string.Empty;
			}
			else
			{
				// A load that returns null is treated as corrupt and the slot is shown as empty,
				// so selecting it creates a new game.
				SaveData data = (SaveData)SaveGameManager.LoadSaveGame(slot.fileName, typeof(SaveData));

				if (data == null){
					Debug.LogError("savegame seems to be corrupted: " + slot.fileName);
					slot.isEmpty = true;
					tf.SetLocalizedText("SAVESLOT_EMPTY");
					slot.name = string.Empty;
					slot.stars.SetText("0");
				} else {
					tf.SetText(data.name);
					slot.name = data.name;
					// The stars field shows the saved day count.
					slot.stars.SetText(data.day.ToString());
				}
			}
		}
	}

	
	void CreateNewGame(SaveGameSlot _slot)
	{
		print("create new game: " + _slot.fileName);
		SaveGameHelper.CreateNewSaveGame(_slot);

		MenuController.ClosePopup();
		Game.StartPlaying();
	}


	public void OnSlotSelected(EventInfo _info)
	{
		print("selected slot: " + _info);
		UIButton selectedButton = _info.caller.gameObject.GetComponent<UIButton>();

		for (int i = 0; i < slots.Length; i++)
		{
			if (slots[i].button == selectedButton)
			{
				SelectSlot(slots[i]);
				break;
			}
		}
	}

	void SelectSlot(SaveGameSlot _slot)
	{
		string fileName = _slot.fileName;

		if (_slot.isEmpty)
		{
			CreateNewGame(_slot);
		}
		else
		{
			print("load savegame: " + fileName);
			Game.LoadSaveGame(fileName);
			MenuController.ClosePopup();
		}
	}

	public void OnDeleteSavegame(EventInfo _info)
	{
		UIButton selectedButton = _info.caller.gameObject.GetComponent<UIButton>();
		
		for (int i = 0; i < slots.Length; i++)
		{
			if (slots[i].deleteButton == selectedButton)
			{
				markedForDeletion = slots[i];

				break;
			}
		}

		ConfirmDelete();
	}

	void ConfirmDelete()
	{
		Utils.SetActiveRecursively(confirmDeletePopup.gameObject,true);
		UITextField text = confirmDeletePopup.gameObject.GetComponentInChildren<UITextField>();
		text.SetLocalizedText("CONFIRM_DELETE");

		// The Yes and No buttons are bound by method name, so renaming OnReallyDeleteSavegame or
		// ClosePopup breaks the popup.
		UIButton.SetButtonListener(gameObject,"YesButton",gameObject,"OnReallyDeleteSavegame");
		UIButton.SetButtonListener(gameObject,"NoButton",gameObject,"ClosePopup");

		SetPanelActive(false);
	}

	void SetPanelActive(bool _active)
	{
		UnityEngine.GameObject panel = transform.FindChild("panel").gameObject;
		// An offset of 2000 moves the panel away while the popup is open; 0 puts it back.
		panel.GetComponent<UIElement>().offset.y = _active?0:2000;
	}

	void ClosePopup(EventInfo _info)
	{
		Utils.SetActiveRecursively(confirmDeletePopup.gameObject,false);
		SetPanelActive(true);
	}

	public void OnReallyDeleteSavegame(EventInfo _info)
	{
		Utils.SetActiveRecursively(confirmDeletePopup.gameObject,false);

		Debug.LogWarning("delete savegame: " + markedForDeletion.fileName);
		// The slot scan that follows may start a new game if this was the last save.
		SaveGameManager.DeleteSaveGame(markedForDeletion.fileName);
		markedForDeletion = null;
		SetPanelActive(true);
		FindEmptySlots();
	}
}
