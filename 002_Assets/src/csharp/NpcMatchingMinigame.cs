/*
 * Runs the minigame where an NPC from the day cycle is offered an animal. Start shows the NPC's
 * name, age, story and portrait. Update shows whichever box has camera focus, or an info message
 * when none does. Selecting an animal checks the NPC's wanted animal types and then a randomised
 * condition test. The result updates stars, counters and streaks, removes the animal and the NPC
 * on success or shows a hint on failure, and always stops the game. Ignoring removes the NPC,
 * while matching later only stops the game.
 */
using UnityEngine;

public class NpcMatchingMinigame : MonoBehaviour
{
	public UIElement panelNpc;
	public UIElement panelAnimal;
	public UITextField infoMessage;
	
	public UITextField npcName;
	public UITextField npcAge;
	public UITextField npcStory;
	public GUITexture npcPortrait;
	
	public UITextField animalName;
	public UITextField animalAge;
	public GUITexture animalPortrait;
	public UIProgressBar animalConditionBar;
	
	public UIButton continueButton;
	public UIButton ignoreButton;
	
	private Npc npc;
	/// <summary>
	/// Set by DoesNpcTakeAnimal when it returns false, and read by GetErrorMsgLocaId to pick the
	/// hint.
	/// </summary>
	private NpcMatchingFailReason npcFailReason;
	/// <summary>
	/// Width of the random spread around a likelihood of 1, so 0.2 gives plus or minus 0.1.
	/// </summary>
	public float matchingRandomFactor = 0.2f;
	/// <summary>
	/// Upper bound of the random threshold, so even an animal in perfect condition can fail.
	/// </summary>
	public float maxLikelihood = 0.95f;
	public int starsPerSuccessfulMatch = 100;
	
	public void Start()
	{
		// The NPC is chosen by the day cycle, not by this object's setup.
		int npcId = Game.GetDayCycle().npcId;
		npc = NpcManager.GetNpc( npcId );
		npcName.SetLocalizedText( npc.GetNameLocaId() );
		string ageString = LocaManager.GetString("PROPS_AGE_NPC");
		npcAge.SetText( ageString + ": " + npc.age );
		npcStory.SetLocalizedText( npc.GetStoryLocaId() );
		
		npcPortrait.texture = npc.portrait;
		
		
		Utils.SetActiveRecursively( panelNpc.gameObject, true );
		Utils.SetActiveRecursively( panelAnimal.gameObject, false );
		Utils.SetActiveRecursively( infoMessage.gameObject, false );
		Utils.SetActiveRecursively( ignoreButton.gameObject, false );
	}
	
	public void Update()
	{
		Animal animal = GetFocussedAnimal();
		if( animal == null ) 
		{
			Utils.SetActiveRecursively( animalConditionBar.gameObject, false );
			Utils.SetActiveRecursively( continueButton.gameObject, false );
			Utils.SetActiveRecursively( panelAnimal.gameObject, false );
			Utils.SetActiveRecursively( infoMessage.gameObject, true );
			Utils.SetActiveRecursively( ignoreButton.gameObject, true );
			return;
		}
		
		// animal is there
		Utils.SetActiveRecursively( panelAnimal.gameObject, true );
		Utils.SetActiveRecursively( infoMessage.gameObject, false );
		Utils.SetActiveRecursively( ignoreButton.gameObject, true );
		
		// update data
		float condition = animal.props.GetOverallAnimalCondition();
		Utils.SetActiveRecursively( animalConditionBar.gameObject, true );
		animalConditionBar.fill = condition;
		Utils.SetActiveRecursively( continueButton.gameObject, true );
		
		string nameString = LocaManager.GetString ("PROPS_NAME");
		string ageString = LocaManager.GetString ("PROPS_AGE");
		string animalNameString = LocaManager.GetString( animal.props.nameLocaId );
		
		animalName.SetText( nameString + ": " + animalNameString );
		animalAge.SetText( ageString + ": " + animal.props.age );
		animalPortrait.texture = animal.portrait;
	}
	
	private void ApplyResult( bool _matchingSuccessful, Animal _animal )
	{
		if( _animal != null )
		{
			SaveData saveData = Game.GetSaveData();
			// The enum value is used as the index into the per-type matched and failed counter
			// arrays.
			int animalTypeIndex = ( int ) _animal.props.properties.animalType;
			string message;
			
			
			if( _matchingSuccessful ) 
			{
				
				// add to correct counters
				saveData.stars += starsPerSuccessfulMatch;
				Stars.ShowParticle();
				saveData.npcMatchedAnimalsCount[animalTypeIndex]++;
				
				// update stats
				saveData.achievementData.npcMatchingStreak++;
				int currentStreak = saveData.achievementData.npcMatchingStreak;
				// Best streak is updated after the increment, so a streak of 3 beating a best of 2
				// stores 3.
				int bestStreak = saveData.achievementData.bestNpcMatchingStreak;
				if( currentStreak > bestStreak ) 
				{
					saveData.achievementData.bestNpcMatchingStreak = currentStreak;
				}
				
				// NPCs whose age is at or below childAge also count as child matchings.
				if( npc.age <= AchievementData.childAge ) 
				{
					saveData.achievementData.numSuccessfulChildMatchings ++;
				}
				
				ShowSuccessPopup( _animal.portrait, npc.portrait );
				
				// delete animal
				Game.GetAnimalFactory().RemoveAnimal( _animal.props.id );
				
				Game.GetDayCycle().RemoveNpc();
				
				SoundPlayer.Instance.Play( ESound.PetSale );
			}
			else
			{
				// add to failed counters
				saveData.npcFailedAnimalsCount[animalTypeIndex]++;
				
				// update stats
				int currentStreak = saveData.achievementData.npcMatchingStreak;
				int bestStreak = saveData.achievementData.bestNpcMatchingStreak;
				if( currentStreak > bestStreak ) 
				{
					saveData.achievementData.bestNpcMatchingStreak = currentStreak;
				}
				
				saveData.achievementData.npcMatchingStreak = 0;
				
				// show error message
				string errorMsgLocaId = GetErrorMsgLocaId();
				message = LocaManager.GetString( errorMsgLocaId );
				Game.GetMenuController().Notify( message );
				
				SoundPlayer.Instance.Play( ESound.MatchingWrongAnimal );
			}
			Debug.Log ("matching successful: " + _matchingSuccessful );
		}
		
		// end minigame
		MinigameManager.StopGame();
	}
	
	/// <summary>
	/// Maps the last fail reason to a localisation id; any other reason gives null.
	/// </summary>
	private string GetErrorMsgLocaId()
	{
		switch( npcFailReason )
		{
			case NpcMatchingFailReason.WrongAnimal:
			return "HINT_VERMITTLUNG_BAD_1";
			
		case NpcMatchingFailReason.BadAnimalCondition:
			return "HINT_VERMITTLUNG_BAD_2";
			
		default:
			return null;
		}
	}
	
	/// <summary>
	/// Scores and applies the result in one step, and ApplyResult always ends the game.
	/// </summary>
	public void SelectAnimal( Animal _animal )
	{
		bool match = DoesNpcTakeAnimal( _animal );
		ApplyResult( match, _animal );
	}
	
	/// <summary>
	/// Wanted type first: an unwanted type fails at once with WrongAnimal. Otherwise likelihood is
	/// 1 plus a random offset, times the overall condition, and it must beat a random threshold
	/// between the NPC's required condition and maxLikelihood. Example: condition 0.8 and offset
	/// 0.05 give 0.84; with required 0.6 the threshold falls in 0.6 to 0.95, so 0.7 passes and 0.9
	/// fails with BadAnimalCondition.
	/// </summary>
	public bool DoesNpcTakeAnimal( Animal _animal )
	{	
		bool animalIsWanted = false;
		for( int i = 0; i < npc.wantedAnimals.Length; i++ )
		{
			if( npc.wantedAnimals[i] == _animal.props.properties.animalType )
			{
				animalIsWanted = true;
			}
		}
		
		if( !animalIsWanted )
		{
			Debug.Log ("the npc does not want this animal at all");
			npcFailReason = NpcMatchingFailReason.WrongAnimal;
			return false;
		}
		
		float likelihood = 1f;
		
		float animalCondition = _animal.props.GetOverallAnimalCondition();
		likelihood += Random.Range( -matchingRandomFactor/2, matchingRandomFactor/2);
		likelihood *= animalCondition;
		float threshold = Random.Range( npc.requiredAnimalCondition, maxLikelihood );
		Debug.Log ("NPC matching likelihood: " + likelihood + " required:" + threshold );
		
		bool match = likelihood > threshold;
		
		if( !match ) 
		{
			npcFailReason = NpcMatchingFailReason.BadAnimalCondition;
		}
		
		return match;
	}
	
	/// <summary>
	/// Returns the animal of the first box with camera focus, which may itself be null for an empty
	/// box, or null when no box is focused.
	/// </summary>
	private Animal GetFocussedAnimal()
	{
		AnimalBox[] boxes = Game.GetAnimalFactory().boxes;
		for( int i = 0; i < boxes.Length; i++ )
		{
			if( boxes[i].HasCameraFocus() )
			{
				return boxes[i].GetAnimal();
			}
		}
		
		return null;
	}
	
	#region EventCallbacks
	public void OnIgnore(EventInfo _info)
	{
		MinigameManager.StopGame();
		Game.GetDayCycle().RemoveNpc();
	}
	
	public void OnMatchLater(EventInfo _info)
	{
		MinigameManager.StopGame();
	}
	
	/// <summary>
	/// A press with no focused animal does nothing and the game stays open.
	/// </summary>
	public void OnSelectAnimal(EventInfo _info)
	{
		Animal animal = GetFocussedAnimal();
		if( animal != null )
		{
			SelectAnimal( animal );
		}
		
	}
	#endregion
	
	private void ShowSuccessPopup( Texture2D _animalPortrait, Texture2D _npcPortrait )
	{
		MenuController menu = Game.GetMenuController();
		menu.ShowPopup( PopupType.NpcMatchSuccess, PopupBehavior.ReopenIfAlreadyPresent );
		Popup popup = menu.GetPopup();
		HelperSetPortrait( popup.transform, "portraitNpc", _npcPortrait );
		HelperSetPortrait( popup.transform, "portraitAnimal", _animalPortrait );
	}
	
	/// <summary>
	/// The popup needs children with exactly the given names, each carrying a UITexture.
	/// </summary>
	private static void HelperSetPortrait( Transform _parent, string _name, Texture2D _texture )
	{
		Transform child = _parent.FindChild( _name );
		UITexture uiTexture = child.GetComponent<UITexture>();
		uiTexture.texture = _texture;
	}
}
