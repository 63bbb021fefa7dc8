/*
 * Returns the checked-today flag of the first saved animal with the prefab id, or false if there
 * is none. Clicks are forwarded to the inspection board when one is set.
 */
using UnityEngine;

public class ConditionHealAnimal : QuestCondition {

	public int prefabId;
    public InspectionBoard board;

	public override bool IsFulfilled() {
		
		SaveData data = Game.GetSaveData();
		for (int i = 0; i < data.animalData.Length; i++) {

			if (data.animalData[i].prefabId == prefabId) {
				return data.animalData[i].checkedToday;
			}
		}

		return false;
	}

    public void OnUserClick () {
        Debug.Log("forwarding click on exclamation mark to clipboad");
        
        if (board != null) {
            board.OnUserClick();
        }
    }
}
