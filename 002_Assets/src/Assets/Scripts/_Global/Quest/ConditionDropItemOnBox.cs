/// <summary>
/// Fulfilled once the box's target of the given type has a fill of at least numItems.
/// </summary>
public class ConditionDropItemOnBox : QuestCondition {

	public AnimalBox box;
	public AnimalTargetType type;
	public int numItems = 1;

	public override bool IsFulfilled() {

		AnimalTarget target = box.GetTargetByType(type);

		return target.fill >= numItems;
	}
}
