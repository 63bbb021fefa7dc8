/*
 * Result codes for NPC matching, with None first as value 0.
 */
using UnityEngine;

public enum NpcMatchingFailReason {
	None,
	WrongAnimal,
	BadAnimalCondition,
}
