/*
 * Popup kinds; the values are implicit ordinals, so inserting an entry renumbers every entry after
 * it.
 */
using UnityEngine;

public enum PopupType{
	None,
	LoadAndSave,
	Shop,
	UNUSED_HelpPopup,
	Decoration,
	UNUSED_Agency,
	UNUSED_Encyclopedia,
	UNUSED_Tutorial,
	DayReport,
	UNUSED_Inspect,
	UNUSED_StatusBoard,
	UNUSED_IngameMenu,
	UNUSED_News,
	MainMenu,
	QuestDialog,
	Notify,
	UNUSED_RenvefenWorld,
	EnterSaveGameName,
	DayEnd,
	Confirm,
	Achievements,
	NpcMatchSuccess
}
