/*
 * Lets a click on a board, placed as a child of an animal box, start the inspection minigame for
 * that box's animal. Awake registers the board with its parent box, a click requests
 * minigame-priority focus, and getting focus releases it at once and starts the game.
 */
using UnityEngine;

public class InspectionBoard : MonoBehaviour, IFocusHandler
{
	private AnimalBox box;
	
	public void Awake()
	{
		if( transform.parent != null ) 
		{
			box = transform.parent.gameObject.GetComponent<AnimalBox>();
			box.board = this;
		}
	}
	
	public void OnUserClick()
	{
		FocusManager.RequestFocus( this, FocusPriority.Minigame );
	}
	
	public void OnGetFocus()
	{
		// Focus is handed back straight away, since it only served to gate the click.
		FocusManager.ReleaseFocus( this );
		Animal animal = box.GetAnimal();
		if( animal == null )
		{
			Debug.LogWarning ("no animal in this box, cannot start inspection game");
			return;
		}
		
		MinigameManager.StartGame( MinigameType.Inspection, animal, null, null );
	}
}
