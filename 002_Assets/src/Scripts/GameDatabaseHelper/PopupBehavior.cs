/*
 * Choices for handling a popup request when that popup is already present.
 */
using UnityEngine;

public enum PopupBehavior {
	SkipIfAlreadyPresent,
	ReopenIfAlreadyPresent,
	CloseIfAlreadyPresent
}
