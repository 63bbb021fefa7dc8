/*
 * Kinds of drop zones, with explicit numeric values from 0 to 5.
 */
using UnityEngine;

public enum DropZoneType{
	Unknown = 0,
	Inventory = 1,
	Shelf = 2,
	World = 3,
	Free = 4,
	Custom = 5
}
