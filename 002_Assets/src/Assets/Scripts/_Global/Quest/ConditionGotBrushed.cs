/*
 * Fulfilled when at least one animal of the given type exists and each one was brushed today, or
 * stroked today when strokeWithItem is off. Having zero matching animals never counts.
 */
using System.Collections.Generic;

public class ConditionGotBrushed : QuestCondition {

	public bool strokeWithItem;
	public AnimalType animalType;

	private int numBrushed;
	private int numAnimals;

	private List<Animal> animals;

	public override bool IsFulfilled() {
		
		numAnimals = 0;
		numBrushed = 0;

		animals = Game.GetAnimalFactory().animals;

		for (int i = 0; i < animals.Count; i++) {

			AnimalProperties props = animals[i].props;
			if (props.properties.animalType == animalType) {

				numAnimals++;

				if ((strokeWithItem && props.gotBrushedToday) ||
				    (!strokeWithItem && props.gotStrokedToday)) {
					numBrushed++;
				}
			}
		}

		return numAnimals != 0 && numBrushed == numAnimals;
	}

}
