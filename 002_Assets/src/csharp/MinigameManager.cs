/*
 * Starts and stops one minigame at a time from a list of prefabs keyed by MinigameType. The static
 * instance is set when the component is constructed, and FindPrefab reads its list, so the manager
 * must exist before StartGame is called. StartGame instantiates the prefab, passes the animal,
 * item or area to that game's Setup, and hides the in-game UI. StopGame destroys the game,
 * restores the UI, refreshes it and saves.
 */
using UnityEngine;

[System.Serializable]
public class MinigamePrefab
{
	public MinigameType type;
	public GameObject prefab;
}

public class MinigameManager : MonoBehaviour
{
	public MinigamePrefab[] prefabs;
	
	private static MinigameManager instance;
	/// <summary>
	/// Acts as a lock: while it is non-null, further StartGame calls only log a warning.
	/// </summary>
	private static GameObject activeGame;
	
	public MinigameManager()
	{
		instance = this;
	}
	
	public static void StartGame( MinigameType _type, Animal _animal, Item _item, OutdoorArea _area )
	{
		if( activeGame != null )
		{
			Debug.LogWarning ("cannot start minigame, there is already a game active");
			return;
		}
		
		// find the right prefab
		GameObject prefab = FindPrefab( _type );
		if( prefab == null )
		{
			Debug.LogError ("no prefab for this minigame found! check the list in the minigame manager");
			return;
		}
		
		// instantiate prefab and setup
		activeGame = GameObject.Instantiate( prefab ) as GameObject;
		// Gives names such as Minigame_Inspection.
		activeGame.name = "Minigame_" + _type;
		Inventory.StopDrag();
		
		Debug.Log ("starting minigame: " + activeGame.name);
		
		switch (_type) {
		case MinigameType.PlayOutdoor:
			DogPlayMinigame play = activeGame.GetComponent<DogPlayMinigame>();
			play.Setup( _item, _area );
			break;
			
		case MinigameType.Stroke:
			StrokeMinigame stroke = activeGame.GetComponent<StrokeMinigame>();
			stroke.Setup( _animal, _item );
			break;
		case MinigameType.Inspection:
			InspectionMinigame inspect = activeGame.GetComponent<InspectionMinigame>();
			inspect.Setup( _animal );
			break;
			
		// No setup happens here, so the NpcMatching prefab reads its own data in Start.
		case MinigameType.NpcMatching:
			break;
			
		default:
			break;
		}
		
		
		// hide other ui
		MenuController menu = Game.GetMenuController();
		Utils.SetActiveRecursively( menu.uiIngame, false );
		MenuController.SetWorldTextsRenderingEnabled( false );
	}
	
	/// <summary>
	/// Safe to call with no game active; world texts and the store button are still reset.
	/// </summary>
	public static void StopGame()
	{
		if( activeGame != null )
		{
			Destroy (activeGame);
			activeGame = null;
			
			MenuController menu = Game.GetMenuController();
			Utils.SetActiveRecursively( menu.uiIngame, true );
			
			// update ui clock price state
			menu.uiIngame.BroadcastMessage( "Update" );
			
			Game.Save();
		}
		
		MenuController.SetWorldTextsRenderingEnabled( true );
		Game.SetIngameStoreButton();
	}
	
	private static GameObject FindPrefab( MinigameType _type )
	{
		for( int i = 0; i < instance.prefabs.Length; i++ )
		{
			if( _type == instance.prefabs[i].type ) 
			{
				return instance.prefabs[i].prefab;
			}
		}
		
		return null;
	}
	
	public static GameObject GetActiveGame()
	{
		return activeGame;
	}
}
