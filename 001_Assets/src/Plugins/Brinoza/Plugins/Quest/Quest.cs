/*
 * Quest component that collects the QuestCondition and QuestAction components on its own
 * GameObject and builds its localization keys from its id. IsComplete checks the enabled
 * conditions. ExecuteActions runs the enabled actions for one execution type. QuestHandler drives
 * the state and calls both.
 */
using UnityEngine;

[AddComponentMenu("Brinoza/Plugins/Quest/Quest")]
public class Quest : MonoBehaviour
{
	public int id;
	public int nextId;
	public QuestState state;

	[HideInInspector]
	public QuestCondition[] conditions;
	[HideInInspector]
	public QuestAction[] actions;

	[HideInInspector]
	public string locaIdStart;
	[HideInInspector]
	public string locaIdProgress;
	[HideInInspector]
	public string locaIdFinished;
	[HideInInspector]
	public string locaIdProgressShort;

	public void Awake()
	{
		// For id 7 these give "Q7_START", "Q7_PROGRESS", "Q7_FINISHED" and "Q7_HINT"; setting them
		// in Awake overwrites any value stored in the inspector.
		locaIdStart = "Q"+id+"_START";
		locaIdProgress = "Q"+id+"_PROGRESS";
		locaIdFinished = "Q"+id+"_FINISHED";
		locaIdProgressShort = "Q"+id+"_HINT";

		// GetComponents by type also returns subclasses, so every concrete condition on this
		// object is collected, in component order.
		Component[] c = gameObject.GetComponents(typeof(QuestCondition));
		conditions = new QuestCondition[c.Length];
		for(int count = 0; count < conditions.Length; count++)
		{
			Debug.Log("found quest condition: "+c[count]);
			conditions[count] = (QuestCondition)c[count];
		}

		c = gameObject.GetComponents(typeof(QuestAction));
		actions = new QuestAction[c.Length];
		for(int count = 0; count < actions.Length; count++)
			actions[count] = (QuestAction)c[count];
	}
	
	public bool IsComplete()
	{
		int metCount = 0;
		int activeConditions = 0;
		// Disabled conditions are not counted at all, so a quest with no enabled conditions is
		// complete at once (0 == 0).
		for(int i = 0; i < conditions.Length; i++)
		{
			if(!conditions[i].enabled)
				continue;
			++activeConditions;
			if(conditions[i].IsFulfilled())
				++metCount;
		}
		return (metCount == activeConditions);
	}

	public void ExecuteActions(QuestExecutionType _execType)
	{
		Debug.Log("exec "+_execType+" actions for quest: "+this+" (id="+id+")");
		// Start actions are blocked once the quest is InProgress or Finished; the states None and
		// Starting still let them run.
		if(_execType == QuestExecutionType.OnQuestStart && (state == QuestState.InProgress || state == QuestState.Finished))
		{
			Debug.LogWarning("skipping quest start actions becuase quest is not starting anymore");
			return;
		}
		foreach(QuestAction act in actions)
		{
			if(act.enabled && act.executionType == _execType)
				act.Execute();
		}
	}
}
