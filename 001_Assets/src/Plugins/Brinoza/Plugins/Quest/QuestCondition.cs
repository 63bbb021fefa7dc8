/*
 * Base class for quest conditions. It must sit beside a Quest, which requires subclasses to
 * override IsFulfilled. OnSkip is called when the quest is skipped.
 */
using UnityEngine;

[RequireComponent(typeof(Quest))]
[AddComponentMenu("")]
public class QuestCondition : MonoBehaviour
{
	public virtual bool IsFulfilled()
	{
		Debug.LogError("QuestCondition.IsFulfilled must be overwritten by your quest condition implementation");
		return false;
	}

	public virtual void OnSkip() {}

	/// <summary>
	/// An empty OnEnable makes Unity show an enabled toggle in the Inspector, and Quest.IsComplete
	/// reads that flag.
	/// </summary>
	void OnEnable() {}
}
