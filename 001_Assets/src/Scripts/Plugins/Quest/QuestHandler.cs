/*
 * Runs a chain of Quest children one at a time, each linked to the next by nextId. Continue moves
 * the active quest through None, Starting, InProgress and Finished and runs its actions.
 * LateUpdate finishes or skips the quest, and OnGUI shows its popups and hints. Once no quest id
 * matches, it can show one news message, saved in PlayerPrefs under keyNewsMessage, before
 * disabling itself.
 */
using UnityEngine;

[AddComponentMenu("Brinoza/Plugins/Quest/QuestHandler")]
public class QuestHandler : MonoBehaviour
{
	public bool skipCurrentQuest = false;
	private Quest[] quests;
	private int activeQuestIndex;
	private Quest activeQuest;

	public string locaNewsMessage;
	public string keyNewsMessage;

	private bool newsShown;

	public void Awake()
	{
		// News counts as already shown when either string is empty or the key was saved before.
		newsShown = string.IsNullOrEmpty(keyNewsMessage) || string.IsNullOrEmpty(locaNewsMessage) || PlayerPrefs.HasKey(keyNewsMessage);

		// Every quest found is deactivated, so only the one chosen by SetQuestActive is active.
		Component[] c = gameObject.GetComponentsInChildren<Quest>();
		quests = new Quest[c.Length];
		for(int count = 0; count < quests.Length; count++)
		{
			quests[count] = (Quest)c[count];
			quests[count].gameObject.SetActive(false);
		}
	}

	public virtual void SetQuestActive(int _id, QuestState _state)
	{
		Debug.Log("active quest: "+_id+" state:"+_state);
		
		if(activeQuest != null)
			activeQuest.gameObject.SetActive(false);
		int index = -1;
		// The first quest with a matching id is used.
		for(int count = 0; count < quests.Length; count++)
		{
			if(_id == quests[count].id)
			{
				index = count;
				break;
			}
		}

		// no more quests, but news not shown yet: show news
		if(index == -1 && !newsShown)
		{
			activeQuest = null;
			// With no quest and unread news, the handler stays enabled so that OnGUI shows the
			// news popup.
			enabled = true;
			return;
		}

		// code flow end !
		if(index == -1)
		{
			Debug.LogWarning("quest id not found, was this the last quest?");
			activeQuest = null;
			// Disabling the handler stops its LateUpdate and OnGUI calls.
			enabled = false;

			Debug.LogWarning("quest manager will be disabled now");
			return;
		}
		
		activeQuestIndex = index;
		activeQuest = quests[activeQuestIndex];
		activeQuest.state = _state;
		activeQuest.gameObject.SetActive(true);
		// A new quest in state None is moved straight to Starting by Continue, which runs its
		// start actions.
		if(_state == QuestState.None)
			Continue();
	}
	
	public void LateUpdate()
	{
		if(activeQuest == null)
		{
			if(newsShown)
			{
				Debug.LogError("no quest!");
			}
			return;
		}
		
		if(activeQuest.state == QuestState.InProgress && activeQuest.IsComplete())
		{
			Debug.Log("quest complete: "+activeQuest);
			OnQuestComplete();
			return;
		}
		// Skipping runs the start actions if they have not run, calls OnSkip on every condition,
		// enabled or not, runs the finish actions unless the quest is already Finished, then moves
		// to the next quest.
		if(skipCurrentQuest)
		{
			QuestState st = activeQuest.state;
			if(st == QuestState.None)
			{
				activeQuest.ExecuteActions(QuestExecutionType.OnQuestStart);
				st = QuestState.Starting;
			}
			if(st == QuestState.Starting || st == QuestState.InProgress)
			{
				foreach(QuestCondition condition in activeQuest.conditions)
				{
					condition.OnSkip();
				}
			}
			if (st != QuestState.Finished)
			{
				activeQuest.ExecuteActions(QuestExecutionType.OnQuestFinished);
			}
			NextQuest();
			skipCurrentQuest = false;
		}
	}

	private void OnQuestComplete()
	{
		activeQuest.state = QuestState.Finished;

		// With no finished text, the finish step runs at once; otherwise it waits for the popup's
		// continue button.
		if(!LocaManager.Exists(activeQuest.locaIdFinished))
		{
			Debug.Log("skip finish popup for quest (no loca id): "+activeQuest);
			Continue();
		}
	}

	public void Continue()
	{
		if(activeQuest == null)
		{
			if(!newsShown)
			{
				// Reading the news saves the key, so the news will not show again, and disables
				// the handler.
				PlayerPrefs.SetInt(keyNewsMessage, 1);
				newsShown = true;
				enabled = false;
			}
			else
			{
				Debug.LogError("no quest!");
			}
			return;
		}

		switch(activeQuest.state)
		{
			case QuestState.None:
				// The state is set before the actions run, so the start-action guard in
				// ExecuteActions lets them through.
				activeQuest.state = QuestState.Starting;
				activeQuest.ExecuteActions(QuestExecutionType.OnQuestStart);
				break;
			
			case QuestState.Starting:
				activeQuest.state = QuestState.InProgress;
				break;
			
			case QuestState.InProgress:
				break;
			
			case QuestState.Finished:
				activeQuest.ExecuteActions(QuestExecutionType.OnQuestFinished);
				NextQuest();
				break;	
		}
	}

	protected virtual void NextQuest()
	{
		// The next quest starts in state None, so SetQuestActive carries it on to Starting.
		SetQuestActive(activeQuest.nextId, QuestState.None);
	}
	
	protected void OnGUI()
	{
		// Nothing is drawn while the in-game store is shown.
		if (Store.IngameStoreUI.visible)
		{
			return;
		}

		if(activeQuest == null)
		{
			if(!newsShown)
			{
				if(!string.IsNullOrEmpty(locaNewsMessage))
					RenderPopup(locaNewsMessage);
			}
			return;
		}
		switch(activeQuest.state)
		{
			case QuestState.None:
			case QuestState.Starting:
				RenderPopup(activeQuest.locaIdStart);
				break;
			
			case QuestState.InProgress:
				RenderHint(activeQuest.locaIdProgressShort);
				break;
			
			case QuestState.Finished:
				RenderPopup(activeQuest.locaIdFinished);
				break;	
		}
	}

	protected virtual void RenderPopup(string _locaId)
	{
		GUILayout.BeginArea(new Rect(100, 50, 800,200));
		GUILayout.Box(LocaManager.GetString(_locaId));
		if(GUILayout.Button(LocaManager.GetString("QUEST_CONTINUE")))
		{
			if(!newsShown && activeQuest == null)
			{
				PlayerPrefs.SetInt(keyNewsMessage, 1);
				newsShown = true;
			}
			Continue();
		}
		GUILayout.EndArea();
	}

	protected virtual void RenderHint(string _locaId)
	{
		int sw = Screen.width;
		int sh = Screen.height;
		
		// The hint bar is 100 px in from each side and 70 px above the bottom: on a 1024 px wide
		// screen it runs from x 100 to x 924.
		GUILayout.BeginArea(new Rect(100, sh-70, sw-200,60));
		GUILayout.Box("hint: \n"+LocaManager.GetString(_locaId) + "\n\n");
		GUILayout.EndArea();
	}

	public Quest GetActiveQuest()
	{
		return activeQuest;
	}
}
