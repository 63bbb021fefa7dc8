/*
 * Runs the ball-fetch minigame. Setup hands over the inventory item and the outdoor area, and
 * Start copies the item's mesh, material and position onto the ball. Each frame, Update sends the
 * animal nearest the ball after it. When that animal reaches the ball and its follower asks for a
 * new target, it uses the item, is marked as played today, and the game is stopped through
 * MinigameManager. Stopping destroys this object, so OnDestroy turns the colliders, shelves and
 * camera back on and sends the animal back to its outdoor target.
 */
using UnityEngine;

public class DogPlayMinigame : MonoBehaviour
{
	public AnimalTarget ball;
	public CameraTarget cameraTargetDog;
	public CameraTarget cameraTargetCat;
	public CameraTarget cameraTargetFoal;
	
	private Item item;
	private OutdoorArea area;
	/// <summary>
	/// The animal now chasing the ball. Update compares it with the nearest animal each frame to
	/// notice when a different animal takes over.
	/// </summary>
	private Animal closestAnimal;
	/// <summary>
	/// Set in Update whenever an animal is found, and by then closestAnimal is set too. OnDestroy
	/// treats a non-null value as proof that an animal was sent after the ball.
	/// </summary>
	private TargetFollower follower;
	
	
	/// <summary>
	/// MinigameManager calls this right after instantiating the prefab, before Start runs. Start
	/// and ChangeCamera read item, so they depend on it.
	/// </summary>
	public void Setup( Item _item, OutdoorArea _area )
	{
		item = _item;
		area = _area;
	}
	
	public void Start()
	{
		ChangeCamera();
		CopyModel( item, ball );
		item.SetItemState( ItemState.InventoryItem );
		
		// disable colliders so that the player cannot stroke the dogs
		Game.GetAnimalFactory().SetBoxCollidersEnabled( false );
		Game.SetShelfsEnabled( false );
	}
	
	public void Update()
	{
		// update camera in case the day changed meanwhile
		if( Game.GetDayCycle().gameObject.activeInHierarchy )
		{
			ChangeCamera();
		}
		
		
		// Searched again every frame, so an animal that comes closer than the current chaser takes
		// over the ball.
		Animal animal = area.FindClosestAnimal( ball.transform.position );
		if( animal == null ) 
		{
			Debug.LogWarning ("no animal found for playing...");
			return;
		}
		follower = animal.GetFollower();
		
		if( animal == closestAnimal )
		{
			// check whether animal reached the ball
			if( follower.IsAtTarget() && follower.target == ball )
			{
				SetBallEnabled( false );
				// The ball is already frozen at this point. The game ends only once the follower
				// also reports that it needs a new target.
				if( follower.NeedsNewTarget() )
				{
					closestAnimal.UseItem( item );
					closestAnimal.props.hasPlayedToday = true;
					// StopGame destroys this object, so OnDestroy runs the cleanup below.
					MinigameManager.StopGame();
					Game.GetSaveData().achievementData.numPlayedBallGame++;
				}
			}
		}
		else
		{
			// previous animal was stopped
			if( closestAnimal != null )
			{
				closestAnimal.GetFollower().target = null;
			}
			
			closestAnimal = animal;
			SetBallEnabled( true );
			
			// assign new animal
			follower = animal.GetFollower();
			follower.target = ball;
			// follower.target is now the ball, so this gives the ball the new chaser's run speed.
			follower.target.moveSpeed = closestAnimal.props.runSpeed;
		}
		
	}
	
	private void ChangeCamera()
	{
		AnimalType animalType = item.template.properties.animalType;
		CameraTarget target = cameraTargetDog;
		// An unsupported type logs an error and keeps the dog camera chosen above.
		switch( animalType )
		{
		case AnimalType.Dog:
			target = cameraTargetDog;
			break;
		case AnimalType.Cat:
			target = cameraTargetCat;
			break;
		case AnimalType.Foal:
			target = cameraTargetFoal;
			break;
		default:
			Debug.LogError ("unsupported animal type for play minigame");
			break;
		}
		
		CameraControl.GetInstance().SetTarget( target.gameObject );
	}
	
	private void ResetCamera()
	{
		if( Camera.main == null ) return;
		
		if( CameraControl.GetInstance() != null )
		{
			CameraControl.GetInstance().Overview();
			CameraControl.GetInstance().UseTempTargetNow();
		}
	}
	
	public void OnDestroy()
	{
		Game.GetAnimalFactory().SetBoxCollidersEnabled( true );
		Game.SetShelfsEnabled( true );
		
		DayCycle dayCycle = Game.GetDayCycle();
		// The camera goes back to the overview only while the day cycle object is active.
		if( dayCycle != null && dayCycle.gameObject.activeInHierarchy )
		{
			ResetCamera();
		}
		
		ball.GetComponent<FingerForce>().ReleaseFocus();
		Destroy (ball);
		ball = null;
		
		// reassign animal to outdoor
		if( follower != null )
		{
			// closestAnimal is non-null whenever follower is, as noted at the field.
			AnimalBox animalBox = closestAnimal.GetBox();
			AnimalTarget outdoorTarget = animalBox.GetTargetByType( AnimalTargetType.Outdoor );
			follower.target = outdoorTarget;
		}
		
		
	}
	
	private void CopyModel( Item _item, AnimalTarget _target )
	{
		GameObject itemscene = _item.GetModel();
		
		Mesh mesh = itemscene.GetComponent<MeshFilter>().mesh;
		_target.GetComponent<MeshFilter>().mesh = mesh;
		
		MeshRenderer itemrenderer = itemscene.GetComponent<MeshRenderer>();
		MeshRenderer ballrenderer = _target.GetComponent<MeshRenderer>();
		ballrenderer.material = itemrenderer.material;
		
		// set start pos equal to item pos
		_target.transform.position = _item.GetWorldSpacePos();
	}
	
	/// <summary>
	/// Passing false disables the child box collider and makes the rigidbody kinematic, so the ball
	/// stops where the animal reached it. Passing true gives it physics again for the next chaser.
	/// </summary>
	private void SetBallEnabled( bool _enabled )
	{
		// colliders are strangely placed in a child object
		Collider collider = ball.GetComponentInChildren<BoxCollider>();
		if( collider != null )
		{
			collider.enabled = _enabled;
		}
		
		Rigidbody rigidbody = ball.GetComponent<Rigidbody>();
		rigidbody.isKinematic = !_enabled;
	}
}
