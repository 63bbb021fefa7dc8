/*
 * Creates the animal for the prefab id unless the save data already holds one with that id.
 */
using UnityEngine;

public class ActionSpawnAnimal : QuestAction {

	public int prefabId;
	
	public override void Execute () {
		
		SaveData data = Game.GetSaveData();

		for (int i = 0; i < data.animalData.Length; i++) {
			if (data.animalData[i].prefabId == prefabId) {

				Debug.LogWarning("animal with id=" + prefabId + " already exists");
				return;
			}
		}

		Game.GetAnimalFactory().CreateAnimal(prefabId);
	}
}
