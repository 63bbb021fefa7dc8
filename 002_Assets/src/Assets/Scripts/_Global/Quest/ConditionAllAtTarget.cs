/*
 * Fulfilled when at least one animal of the given type exists and every such animal's follower
 * target has the given target type. The two public counters are reset on each check.
 */
using System.Collections.Generic;

public class ConditionAllAtTarget : QuestCondition {

	public AnimalType animalType;
	public AnimalTargetType targetType;

	public int numAtTarget;
	public int numAnimals;

	public override bool IsFulfilled() {

		numAnimals = 0;
		numAtTarget = 0;

		List<Animal> animals = Game.GetAnimalFactory().animals;
		for (int i = 0; i < animals.Count; i++) {
			
			if (animals[i].props.properties.animalType == animalType) {

				numAnimals++;

				AnimalTarget target = (AnimalTarget)animals[i].GetFollower().target;
				if (target != null && target.type == targetType) {
					numAtTarget++;
				}
			}
		}

		return numAnimals != 0 && numAtTarget == numAnimals;
	}
}
