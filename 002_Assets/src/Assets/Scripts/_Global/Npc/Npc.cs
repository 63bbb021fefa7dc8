/*
 * Defines a serializable NPC whose localization keys are built by appending its id; for example,
 * id 5 gives NPC_NAME5 and NPC_STORY5.
 */
using System;
using UnityEngine;

[Serializable]
public sealed class Npc {

	public string name;
	public int id;
	public int age;
	public Texture2D portrait;
	public AnimalType[] wantedAnimals;
	public float requiredAnimalCondition = 0.6f; // 0.6, 0.62

	public string GetNameLocaId () {
		return "NPC_NAME" + id;
	}

	public string GetStoryLocaId () {
		return "NPC_STORY" + id;
	}

	public override string ToString () {
		return string.Format("[Npc "+ id +"]");
	}
}
