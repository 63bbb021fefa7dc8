/*
 * Shows the stroke and brush buttons only in frames where another script asks for them.
 * SetActiveThisFrame sets static flags, and each Update applies them and then clears them. A
 * caller must therefore set them again every frame, or the buttons hide on the next Update; flags
 * set after this Update in a frame appear in the next one. StartMinigame starts stroking the
 * animal whose box the camera targets, and when an item is wanted it needs a brush for that animal
 * type sitting in the inventory.
 */
using UnityEngine;

public class StrokeButtons : MonoBehaviour
{
	public UIButton strokeButton;
	public UIButton brushButton;
	private static bool activeThisFrameStroke = false;
	private static bool activeThisFrameBrush = false;
	
	public void Awake()
	{
		SetIconVisibility( false, false );
	}
	
	public void OnEnable()
	{
		SetIconVisibility( false, false );
	}
	
	public void Update()
	{
		SetIconVisibility( activeThisFrameStroke, activeThisFrameBrush );
	}
	
	private void SetIconVisibility( bool _visibleStroke, bool _visibleBrush )
	{
		strokeButton.GetComponent<StayInactive>().reallyActive = _visibleStroke;
		brushButton.GetComponent<StayInactive>().reallyActive = _visibleBrush;
		Utils.SetActiveRecursively( strokeButton.gameObject, _visibleStroke );
		Utils.SetActiveRecursively( brushButton.gameObject, _visibleBrush );
		
		// The flags are cleared after each apply, so these requests last for a single frame.
		activeThisFrameStroke = false;
		activeThisFrameBrush = false;
	}
	
	public static void SetActiveThisFrame( bool _stroke, bool _brush ) 
	{
		activeThisFrameStroke = _stroke;
		activeThisFrameBrush = _brush;																  
	}
	
	public static void StartMinigame( bool _useItem )
	{
		Animal animal = GetAnimal();
		
		// The first inventory item for this animal type with a StrokeBrush target is used.
		Item item = _useItem ? FindItem( animal ) : null;
		
		if( _useItem )
		{
			// A brush that exists but isn't in the InventoryItem state counts as missing.
			if( item == null || item.GetItemState() != ItemState.InventoryItem )
			{	
				string msg = LocaManager.GetString( "MISSING_BRUSH" );
				Game.GetMenuController().Notify( msg );
				return;
			}
		}
		
		MinigameManager.StartGame( MinigameType.Stroke, animal, item, null );
	}
	
	private static Item FindItem( Animal _animal )
	{
		AnimalType type = _animal.props.properties.animalType;
		Item[] items = Inventory.GetItems();
		foreach( Item item in items )
		{
			ItemTemplate template = item.template;
			if( item.IsForAnimalType( type ) && template.targetType == AnimalTargetType.StrokeBrush ) 
			{
				return item;
			}
		}
		return null;
	}
	
	private static Animal GetAnimal()
	{
		CameraTarget target = CameraControl.GetInstance().currentTarget;
		// A camera target without an AnimalBox yields null, and that null is then passed on to
		// StartGame.
		AnimalBox animalbox = target.GetComponent<AnimalBox>();
		if( animalbox != null )
		{
			return animalbox.GetAnimal();
		}
		return null;
	}
}
