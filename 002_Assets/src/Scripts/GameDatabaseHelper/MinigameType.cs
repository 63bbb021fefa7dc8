/*
 * Identifies the four minigame kinds by implicit ordinal.
 */
using UnityEngine;

public enum MinigameType{
	PlayOutdoor,
	Stroke,
	Inspection,
	NpcMatching
}
