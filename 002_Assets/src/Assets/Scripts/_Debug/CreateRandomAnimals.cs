/*
 * Adds the day's new animals. It first clears every animal's new-guest flag, then lists the type
 * of each empty box whose type is allowed. It creates random animals up to the smaller of that
 * list's length and the factory's per-day cap: for example, 5 free boxes with a cap of 2 give 2
 * animals. With the debug flag set, nothing is added once any animal exists.
 */
using System.Collections.Generic;
using UnityEngine;

public class CreateRandomAnimals : MonoBehaviour {

	public float[]      likelihoodPerFreeBoxes = new float[0];
	public bool 		debugOneAnimalOnly;

	public void Execute () {

		if (debugOneAnimalOnly && Game.GetAnimalFactory().animals.Count >= 1) {
			Debug.LogWarning("skipping animals, only one animals is allowed in debug mode");
			return;
		}

		AddNewAnimals();
	}

	// we have a random distribution for the number of new animal per day
	private void AddNewAnimals () {

		// reset "new" status
		List<Animal> animals = Game.GetAnimalFactory().animals;
		for (int i = 0; i < animals.Count; i++) {
			animals[i].props.isNewGuest = false;
		}

		AnimalBox[] boxes = Game.GetAnimalFactory().boxes;

		// create list of possible boxes
		List<AnimalType> possibleBoxes = new List<AnimalType>();
		for (int i = 0; i < boxes.Length; i++) {
			if (boxes[i].GetAnimal() == null && 
                Game.GetAnimalFactory().IsTypeAllowed(boxes[i].type)) {
                    
				possibleBoxes.Add(boxes[i].type);
			}
		}

		// add new animals
		int numToRemove = Mathf.Min(possibleBoxes.Count, Game.GetAnimalFactory().maxNewAnimalsPerDay);

		for (int i = 0; i < numToRemove; i++) {
			
			int index = Random.Range(0, possibleBoxes.Count);
			Game.GetAnimalFactory().CreateRandomAnimalByType(possibleBoxes[index], true);
			// Removing the drawn entry means each free box can account for at most one new animal.
			possibleBoxes.RemoveAt(index);
		}
	}
}
