/*
 * From the given day on, fulfilled once the elapsed day hours exceed timeHours minus 8; for
 * example, 9.5 requires more than 1.5.
 */
using UnityEngine;

public class ConditionWaitForNpcSpawn : QuestCondition {

	public int day = 2;
	public float timeHours = 9.5f;

	public override bool IsFulfilled() {

		return Game.GetDayCycle().day >= day && Game.GetDayCycle().GetTimeHours() > timeHours - 8f;
	}
}
