/*
 * Takes a snapshot of a finished day, built before the level is reset. It records the average
 * animal condition, free inventory slots, whether a dirt item is still off the shelf, whether
 * every occupied box has a filled clean target, and the summed NPC match counts. Day 0 keeps
 * default values. Building a report also raises achievement counters, so each construction counts
 * toward them once.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class DayReport {

	private DayCycle dayCycle;

	public int freeInventorySlots;
	public int totalInventorySlots;

	public bool dirtBucketRemoved;
	public bool boxesCleaned;

	public int npcMatchedAnimals;
	public int npcFailedAnimals;

	public float totalAnimalResult;

	public DayReport (DayCycle _dayCycle) {
		dayCycle = _dayCycle;

		if (dayCycle.day > 0) {

			// first (tutorial) day report is not valide...
			CollectAnimalResults();
			CheckItems();
			CheckBoxes();
			
			SaveData data = Game.GetSaveData();
	
			npcMatchedAnimals = Utils.GetIntArraySum(data.npcMatchedAnimalsCount);
			npcFailedAnimals  = Utils.GetIntArraySum(data.npcFailedAnimalsCount);
			
			int used = Inventory.GetVisibleItemCount();
			if (used == 0) {
				data.achievementData.perfectlyCleanedDays++;
			}
	
			if (totalAnimalResult >= AchievementData.perfectAnimalResult) {
				data.achievementData.perfectlyCaredDays++;
			}
		}
	}

	private void CollectAnimalResults () {
		
		List<Animal> animals = Game.GetAnimalFactory().animals;
		
		if (animals.Count == 0) {
			// With no animals, the care result counts as a perfect 1 instead of dividing by zero.
			totalAnimalResult = 1f;
			return;
		}
		
		for (int i = 0; i < animals.Count; i++) {
			totalAnimalResult += animals[i].props.GetOverallAnimalCondition();
		}
		
		// Averages the conditions; for example, 0.8 and 0.4 give 0.6.
		totalAnimalResult /= animals.Count;
	}
	
	private void CheckItems () {
		
		totalInventorySlots = Inventory.GetItemSlots().Length;
		freeInventorySlots = totalInventorySlots - Inventory.GetVisibleItemCount();
		
		Item[] items = Inventory.GetItems();
		
		for (int i = 0; i < items.Length; i++) {
			if (items[i].GetItemState() != ItemState.ShelfItem && items[i].template.targetType == AnimalTargetType.Dirt) {
				
				dirtBucketRemoved = false;
				return;
			}
		}

		dirtBucketRemoved = true;
	}

	private void CheckBoxes () {

		AnimalBox[] boxes = Game.GetAnimalFactory().boxes;
		
		for (int i = 0; i < boxes.Length; i++) {
			
			AnimalBox box = boxes[i];
			if (box.IsFree()) {
				continue;
			}

			AnimalTarget cleanTarget = boxes[i].GetTargetByType(AnimalTargetType.Clean);
			// A missing clean target, or one with zero fill, fails the whole check; free boxes
			// were already skipped.
			if (cleanTarget == null || cleanTarget.fill == 0) {
				
				boxesCleaned = false;
				return;
			}
		}

		boxesCleaned = true;
	}
}
