/// <summary>
/// Chooses between a quest's start and its finish; OnQuestStart is the default zero.
/// </summary>
public enum QuestExecutionType
{
	OnQuestStart,
	OnQuestFinished
}
