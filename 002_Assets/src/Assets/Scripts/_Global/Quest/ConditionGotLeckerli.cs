/*
 * Fulfilled when at least one animal of the given type exists and every such animal got special
 * food today. The counts are reset and exposed on each check.
 */
using System.Collections.Generic;

public class ConditionGotLeckerli : QuestCondition {

	public AnimalType animalType;

	public int numLeckerli;
	public int numAnimals;

	public override bool IsFulfilled() {

		numAnimals = 0;
		numLeckerli = 0;

		List<Animal> animals = Game.GetAnimalFactory().animals;
		for (int i = 0; i < animals.Count; i++) {

			AnimalProperties props = animals[i].props;
			if (props.properties.animalType == animalType) {

				numAnimals++;
				if (props.gotSpecialFoodToday) {
					numLeckerli++;
				}
			}
		}

		return numAnimals != 0 && numLeckerli == numAnimals;
	}
}
