/*
 * Runs the health inspection minigame for one animal. Setup fills the properties panel, hides the
 * inspection button for animals that don't need it, and pauses the day cycle when pauseGame is
 * set; OnDestroy always unpauses it. Starting the inspection looks up the case for the animal's
 * illness and shows its description and three choices. A button press is scored against the case's
 * correctAnswer and opens the correct or wrong popup. Retry reopens the choices, while finish or
 * close marks the animal as checked today and stops the game.
 */
using UnityEngine;

[System.Serializable]
public class InspectionCase
{
	public AnimalIllness illness;
	public string locaIdDescription;
	public string locaIdChoice1;
	public string locaIdChoice2;
	public string locaIdChoice3;
	/// <summary>
	/// Compared with the number taken from the pressed button's name in OnButtonChoice.
	/// </summary>
	public int correctAnswer = 1; // 1, 2 or 3
}


public class InspectionMinigame : MonoBehaviour
{
	/// <summary>
	/// GetCase searches these in order and returns the first with a matching illness.
	/// </summary>
	public InspectionCase[] inspectionCases;
	
	private Animal animal;
	public AnimalPropertiesPanel propsPanel;
	public UIElement inspectionPanel;
	public UIButton inspectionButton;
	
	public UIElement popupWrong;
	public UIElement popupCorrect;
	
	public bool pauseGame = false;
	
	public UITextField textDescription;
	public UITextField text1;
	public UITextField text2;
	public UITextField text3;
	
	private InspectionCase currentCase;
	
	public void Awake()
	{
		Utils.SetActiveRecursively( inspectionPanel.gameObject, false );
		Utils.SetActiveRecursively( popupWrong.gameObject, false );
		Utils.SetActiveRecursively( popupCorrect.gameObject, false );
	}
	
	public void Setup( Animal _animal )
	{
		animal = _animal;
		propsPanel.Setup( _animal );
		
		// hide the inspection button if the animal is healthy anyway 
		AnimalIllness illness = animal.props.illness;
		int health = animal.props.properties.health;
		// The button stays only for an animal with health at zero or below and an illness other
		// than Healed or None. For example, health 0 with Healed still hides it.
		if( health > 0 || illness == AnimalIllness.Healed || illness == AnimalIllness.None )
		{
			Utils.SetActiveRecursively( inspectionButton.gameObject, false );
		}
		
		Game.GetDayCycle().SetPause( pauseGame );
	}
    
	#region EventCallbacks
	public void OnStartInspection( EventInfo _info )
	{
		print ("start inspection");
		// show inspection panel

		Utils.SetActiveRecursively( propsPanel.gameObject, false );
		Utils.SetActiveRecursively( inspectionPanel.gameObject, true );
		Utils.SetActiveRecursively( inspectionButton.gameObject, false );
		
		// A null case ends the game at once, so HandleChoice never runs without a case.
		currentCase = GetCase( animal.props.illness );
		if( currentCase != null )
		{
			textDescription.SetLocalizedText( currentCase.locaIdDescription );
			text1.SetLocalizedText( currentCase.locaIdChoice1 );
			text2.SetLocalizedText( currentCase.locaIdChoice2 );
			text3.SetLocalizedText( currentCase.locaIdChoice3 );
		}
		else
		{
			Debug.LogError ("skipping inspection");
			MinigameManager.StopGame();
		}
		
	}
	
	private InspectionCase GetCase( AnimalIllness _illness )
	{
		for( int i = 0; i < inspectionCases.Length; i++ )
		{
			if( _illness == inspectionCases[i].illness )
			{
				return inspectionCases[i];
			}
		}
		Debug.LogError ("no suitable inspection case found for this illness");
		return null;
	}
	
	public void OnButtonChoice( EventInfo _info )
	{
		// The choice comes from the caller's GameObject name. Buttons must be named button1 to
		// button3, or the press is only logged.
		string buttonName = _info.caller.name;
		switch( buttonName )
		{
			case "button1":
				HandleChoice( 1 );
				break;
			case "button2":
				HandleChoice( 2 );
				break;
			case "button3":
				HandleChoice( 3 );
				break;
			default:
				Debug.LogError("button has invalid name");
				break;
		}
	}
	
	private void HandleChoice( int answerId )
	{
		bool correct = (answerId == currentCase.correctAnswer);
		ShowPopup( correct );
		
		ESound sound = correct ? ESound.AnswerCorrect : ESound.AnswerWrong;
		SoundPlayer.Instance.Play( sound );
		
		if( correct )
		{
			// Counted on every correct pick.
			Game.GetSaveData().achievementData.numHealedAnimals++;
		}
	}
	
	private void EndInspection()
	{
		animal.props.checkedToday = true;
		// Finishing writes the checked health value, while OnClose only sets checkedToday and
		// leaves health as it was.
		animal.props.properties.health = Properties.healthChecked;
		MinigameManager.StopGame();
	}
	
	
	private void OnClose( EventInfo _info )
	{
		animal.props.checkedToday = true;
		MinigameManager.StopGame();
	}
	
	public void OnDestroy()
	{
		Game.GetDayCycle().SetPause( false );
	}
	
	public void OnFinish( EventInfo _info )
	{
		EndInspection();
	}
	
	/// <summary>
	/// Called from the wrong popup. It shows the same case's choices again, so the player can keep
	/// answering.
	/// </summary>
	public void OnRetry( EventInfo _info )
	{
		Utils.SetActiveRecursively( inspectionPanel.gameObject, true );		
		Utils.SetActiveRecursively( popupWrong.gameObject, false );

	}
	#endregion
	
	
	/// <summary>
	/// Exactly one popup is shown, and the choices panel is hidden until Retry or the game ends.
	/// </summary>
	private void ShowPopup( bool _correctAnswer )
	{
		Utils.SetActiveRecursively( popupCorrect.gameObject, _correctAnswer );
		Utils.SetActiveRecursively( popupWrong.gameObject, !_correctAnswer );
		Utils.SetActiveRecursively( inspectionPanel.gameObject, false );		
	}
}
