/// <summary>
/// None is explicitly zero, so a default QuestState is None; the other states count up from one.
/// </summary>
public enum QuestState
{
	None = 0,
	New,
	Starting,
	InProgress,
	Finished
}
