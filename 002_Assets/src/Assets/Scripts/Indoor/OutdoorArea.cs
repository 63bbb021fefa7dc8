/*
 * Handles items dropped on the outdoor drop zone. It picks the nearest animal among the registered
 * boxes whose target is outdoor, play or none, checks that the item suits that animal's type and
 * is a play item, and then starts the outdoor play minigame. Only boxes registered through AddBox
 * are searched, so they must be added before any drop. If any check fails, the item goes back to
 * the inventory, the error sound plays and the reason is logged.
 */
using System.Collections.Generic;
using UnityEngine;

public class OutdoorArea : MonoBehaviour {

	private List<AnimalBox> boxes = new List<AnimalBox>();

	public void AddBox (AnimalBox _box) {
		boxes.Add(_box);
	}

	public void OnItemDropped (Item _item) {

		print("dropped item on animal dropzone");
		
		Animal closest = FindClosestAnimal(_item.GetWorldSpacePos());
		if (closest == null) {
			
			OnCannotStartGame(_item, "cannot start minigame (no animal found)");
			return;
		}

		if (!_item.IsForAnimalType(closest.props.properties.animalType)) {
			
			OnCannotStartGame(_item, "this animal type cannot be used here");
			return;
		}

		if (_item.template.targetType != AnimalTargetType.Play) {
			
			OnCannotStartGame(_item, "this is not a play item");
			return;
		}

		MinigameManager.StartGame(MinigameType.PlayOutdoor, closest, _item, this);
	}

	private void OnCannotStartGame (Item _item, string _reason) {
		_item.SetItemState(ItemState.InventoryItem);
		
		SoundPlayer.Instance.Play(ESound.Error);
				
		Debug.LogWarning(_reason);	
	}

	public Animal FindClosestAnimal (Vector3 _pos) {

		Animal closest = null;
		// This start value acts as infinity, so an animal farther than this from the drop position
		// can never be chosen.
		float closestDistance = 99999.0f;

		Animal current;
		AnimalTarget target;

		for (int i = 0; i < boxes.Count; i++) {

			current = boxes[i].GetAnimal();

			if (current == null) {
				continue;
			}

		    target = (AnimalTarget)current.GetFollower().target;
			if (target == null) { // ok, because the animal is on the outdoor dropzone already
			} else {
				if (target.type != AnimalTargetType.Outdoor && target.type != AnimalTargetType.Play) {
					continue;
				}
			}

			float distance = Vector3.Distance(_pos, current.transform.position);
			if (distance < closestDistance) {

				closestDistance = distance;
				closest = current;
			}
		}

		return closest;
	}
}
