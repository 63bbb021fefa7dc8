/// <summary>
/// Three achievement states with implicit values: Default 0, Fulfilled 1, Completed 2.
/// </summary>
public enum AchievementState
{
    Default,
    Fulfilled,
    Completed
}
