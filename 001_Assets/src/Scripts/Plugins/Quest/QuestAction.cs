/*
 * Base class for quest actions; executionType decides whether Quest.ExecuteActions runs it at
 * quest start or at quest finish.
 */
using UnityEngine;

[AddComponentMenu("")]
public class QuestAction : MonoBehaviour
{
	public QuestExecutionType executionType; 

	public virtual void Execute()
	{
		Debug.LogError("QuestAction.Execute must be overwritten by your quest action implementation");
	}
	
	/// <summary>
	/// An empty OnEnable gives the component the enabled toggle that Quest.ExecuteActions checks.
	/// </summary>
	void OnEnable() {}
}
