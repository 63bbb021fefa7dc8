/// <summary>
/// Fulfilled exactly while the complete flag is set.
/// </summary>
public class ConditionDebug : QuestCondition {

	public bool complete;

	public override bool IsFulfilled() {
		
		return complete;
	}
}
