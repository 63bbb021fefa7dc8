/*
 * Manages one animal's enclosure: the list of AnimalTarget spots the animal moves between, an
 * optional Door, and an optional OutdoorArea that the box registers with in Awake. GetNewTarget
 * holds the rules the animal queries whenever its follower needs a target. It weighs camera focus,
 * the door state, and whether a move would cross the door from inside or outside. SetAnimal and
 * Clear bind or remove the animal, and both end in Reset. Reset rewinds the targets and the door
 * and snaps any animal to the Pose target. OnIsTarget and OnTargetLost react to the box gaining
 * and losing the target role.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimalBox : MonoBehaviour 
{
	public AnimalType type;
	public OutdoorArea outdoorArea;
	public Camera strokeCamera;

	public EmptyText textEmpty;
	public UITextField nameText;

	[HideInInspector]
	public Transform startPos;
	[HideInInspector]
	public InspectionBoard board;

	private Animal animal;
	/// <summary>
	/// Filled through AddTarget. GetTargetByType returns the first entry of a type, so only one
	/// target per type is reachable that way.
	/// </summary>
	private List<AnimalTarget> targets = new List<AnimalTarget>();
	private Door door;
	
	public void Awake()
	{
		door = GetComponentInChildren<Door>();
		if(outdoorArea != null)
		{
			outdoorArea.AddBox(this);
		}
	}
	
	public void SetAnimal(Animal _animal)
	{
		animal = _animal;
		// Needs the animal assigned first, since it reads the animal's walk and run speeds.
		SetTargetMoveSpeeds();
		nameText.SetLocalizedText(animal.props.nameLocaId);
		Reset();
		Utils.SetActiveRecursively(board.gameObject, true);
	}
	
	public Animal GetAnimal()
	{
		return animal;
	}

	public void Clear()
	{
		if(animal != null)
		{
			Destroy(animal.gameObject);
			animal = null;
			nameText.SetText(string.Empty);
		}
		
		Utils.SetActiveRecursively(board.gameObject, false);
		
		Reset();
	}
	
	public void Reset()
	{
		// reset waiting times
		for(int i = 0; i < targets.Count; i++)
		{
			AnimalTarget target = targets[i];
			target.Reset();
		}

		if(door != null)
		{
			bool oldOpen = door.GetOpen();
			// The door always ends closed. An open door animates shut, while an already closed one
			// has its animation skipped.
			door.SetOpen(false);
			if(!oldOpen)
			{
				door.SkipAni();
			}
		}
		
		// With an animal present, it is snapped straight onto the Pose target.
		if(!IsFree())
		{
			AnimalTarget pose = GetTargetByType(AnimalTargetType.Pose);
			animal.SetToTarget(pose);
		}
	}

	public Vector3 GetStartPos()
	{
		if(startPos == null)
		{
			Debug.Log("warning: startpos is not set, using animalbox transform for start position");
			return gameObject.transform.position;
		}
		return startPos.position;
	}

	public bool IsFree()
	{
		return animal == null;
	}
	
	private AnimalTarget GetRandomTarget()
	{
		// Random.Range with int bounds excludes the upper bound, so indices 0 to Count-1 are
		// possible; an empty list makes the indexer throw.
		return targets[Random.Range(0, targets.Count)];
	}
	
	public AnimalTarget GetNewTarget(AnimalTarget _currentTarget)
	{	
		if(animal != null && animal.GetFollower() != null && animal.GetFollower().DEBUG)
		{
			Debug.Log ("GetNewTarget: current/old target is: " + _currentTarget);
		}

		if(_currentTarget != null && _currentTarget.type == AnimalTargetType.SpecialFood)
		{
			Debug.Log("breakpoint here...");
		}

		AnimalTarget result = null;
		
		bool doorBlackBoardOpen = door == null ? false : door.GetOpen();
		
		// With no current target, the Pose target serves as the starting point for the rules
		// below.
		if(_currentTarget == null)
		{
			_currentTarget = GetTargetByType(AnimalTargetType.Pose);
		}

		// if target is door, do not change it
		if(_currentTarget.type == AnimalTargetType.Door && !animal.GetFollower().IsAtTarget())
		{
			Debug.Log("cannot change target if target is door");
			return _currentTarget;
		}

		// With the door closed, an animal that is already outside can only stay at the Outdoor
		// target.
		if(!doorBlackBoardOpen && _currentTarget.type == AnimalTargetType.Outdoor)
		{
			return GetTargetByType(AnimalTargetType.Outdoor);
		}

        // always go to the posing place if the user looks at the animal
		if(HasCameraFocus())
		{
			result = GetTargetByType(AnimalTargetType.Pose);
		}
		else if(doorBlackBoardOpen)
		{ 
			result = GetTargetByType(AnimalTargetType.Outdoor);
		}
		else 
		{ 
			result = GetRandomTarget();
		}
		
		// check special cases: no good locations
		if(result.type == AnimalTargetType.SpecialFood || result.type == AnimalTargetType.StrokeBrush)
		{
			// SpecialFood and StrokeBrush spots are never used as wandering destinations; the
			// animal poses instead.
			result = GetTargetByType(AnimalTargetType.Pose);
		}
		
		// do not access doors from outside
		if(IsAccessingDoorFromOutside(_currentTarget, result))
		{
			// Example: the current target is Outdoor and the pick is an inside spot. With the door
			// open the animal is routed to the Door target; with it closed it stays Outdoor.
			if(doorBlackBoardOpen)
			{
				result = GetTargetByType(AnimalTargetType.Door);						
			}
			else
			{
				result = GetTargetByType(AnimalTargetType.Outdoor);
			}
		}
		
		// do not access doors from inside
		if(IsAccessingDoorFromInside(_currentTarget, result))
		{
			// Mirror case: from inside, a pick that is outdoors or the door goes through the Door
			// target when the door is open, and falls back to Pose when it is closed.
			if(doorBlackBoardOpen)
			{
				result = GetTargetByType(AnimalTargetType.Door);						
			}
			else
			{
				result = GetTargetByType(AnimalTargetType.Pose);
			}
		}
		
		return result;
	}

	public bool IsAnimialRunningThroughClosingDoor()
	{
		if(animal == null || door == null)
		{
			return false;
		}
		TargetFollower follower = animal.GetFollower();
		AnimalTarget doorTarget = GetTargetByType(AnimalTargetType.Door);
		// True when the door is shut while the follower still aims at the door target;
		// Animal.Update reacts by restoring the follower's last target.
		bool result = !door.GetOpen() && follower.target == doorTarget;
		if(result)
		{
			Debug.LogWarning("animal is about to run through a closing door");
		}
		return result;
	}
	
	public void AddTarget(AnimalTarget _target)
	{
		targets.Add(_target);
	}
	
	/// <summary>
	/// Linear search that returns the first match. With no target of that type it logs an error and
	/// returns null, which OnItemDropped checks for.
	/// </summary>
	public AnimalTarget GetTargetByType(AnimalTargetType _type)
	{
		for(int i = 0; i < targets.Count; i++)
		{
			if(targets[i].type == _type)
			{
				return targets[i];
			}
		}
		Debug.LogError("no target found: " + _type + " (box type:" + type + ")");
		return null;
	}
	
	private bool IsAccessingDoorFromOutside(AnimalTarget _currentTarget, AnimalTarget _result)
	{
		bool isCurOutside = _currentTarget.IsOutside();
		bool isResultInside = _result.IsInside();
		bool isResultDoor = _result.IsDoor();		
		// Example: current Outdoor with result Door gives true; current Outdoor with result
		// Outdoor gives false.
		return isCurOutside && (isResultInside || isResultDoor);
	}

	private bool IsAccessingDoorFromInside(AnimalTarget _currentTarget, AnimalTarget _result)
	{
		bool isCurInside = _currentTarget.IsInside();
		bool isResultOutside = _result.IsOutside();
		bool isResultDoor = _result.IsDoor();	
		return isCurInside && (isResultOutside || isResultDoor);
	}

	public bool HasCameraFocus()
	{
		// Focus counts if this box's GameObject is the camera's current or next target, or if
		// strokeCamera is the targetCamera of either.
		CameraTarget curTarget = CameraControl.GetInstance().currentTarget;
		CameraTarget nextTarget = CameraControl.GetInstance().nextTarget;
		
		bool curObjectBasedCheck = gameObject == curTarget.gameObject;
		bool nextObjectBasedCheck = nextTarget != null && gameObject == nextTarget.gameObject;
		bool cameraBasedCheck = strokeCamera == curTarget.targetCamera || 
								(nextTarget != null &&  strokeCamera == nextTarget.targetCamera);
		// Without this, a null strokeCamera would match any target whose targetCamera is also
		// null, so the camera check requires it to be set.
		cameraBasedCheck = cameraBasedCheck && strokeCamera != null;

		return curObjectBasedCheck || nextObjectBasedCheck || cameraBasedCheck;
	}

	public void SetCollidersEnabled(bool _enabled)
	{
		Collider[] colls = gameObject.GetComponentsInChildren<BoxCollider>();
		for(int i = 0; i < colls.Length; i++)
		{
			colls[i].enabled = _enabled;
		}
	}

	private void SetTargetMoveSpeeds()
	{
		for(int i = 0; i < targets.Count; i++)
		{
			AnimalTarget target = targets[i];
			// Each target carries its own speed, copied from the animal's run or walk speed.
			if(target.runInsteadOfWalk)
			{
				target.moveSpeed = animal.props.runSpeed;
			}
			else
			{
				target.moveSpeed = animal.props.walkSpeed;
			}
		}
	}

	public List<AnimalTarget> GetTargets()
	{
		return targets;
	}

	public void OnItemDropped(Item _item)
	{
		// Items are accepted only while the camera is on this box; otherwise the item goes back to
		// the inventory.
		if(!HasCameraFocus())
		{
			Debug.LogWarning("cannot drop item in box which does not have the camera focus");
			_item.SetItemState(ItemState.InventoryItem);
			return;
		}

		AnimalTarget t = GetTargetByType(_item.template.targetType);
		if(t == null)
		{
			Debug.LogError("there is no suitable target in this box: " + _item.template.targetType);
			_item.SetItemState(ItemState.InventoryItem);
			SoundPlayer.Instance.Play(ESound.NotWellDone);
			return;
		}

		// The matching target handles the item from here on.
		t.OnItemDroppedOnBox(_item);
	}

	public void OnIsTarget()
	{
		// show animal
		if(animal != null)
		{
			animal.GoToBoxCenter();
			animal.SetColliderEnabled(true);
			animal.GetComponent<AudioControl>().OnEnterBox();	
		}
		else if(!Game.CheckAnimalType(type))
		{
			SwipeButtons.DoSwipe(FingerGestures.SwipeDirection.Up);
		}
		else if(textEmpty != null)
		{
			textEmpty.Show(true);
		}

		// post listeners
		for(int i = 0; i < targets.Count; i++)
		{
			// Only the first Pose target is used to place the listener.
			if(targets[i].type == AnimalTargetType.Pose)
			{
				ListenerControl.OnEnterBox(targets[i].transform.position);
				break;
			}
		}

	}

	public void OnTargetLost()
	{
		// hide animal
		if(animal != null)
		{
			animal.GetComponent<AudioControl>().OnLeaveBox();	
			animal.SetColliderEnabled(false);
			if(animal.GetComponent<AudioSource>() != null)
			{
				// Any AudioSource on the animal is destroyed when the box stops being the target.
				Destroy(animal.GetComponent<AudioSource>());
			}
		}
		
		// hide text
		if(textEmpty != null)
		{
			textEmpty.Show(false);
		}

		// Leaving the box saves the game.
		Game.Save();

		ListenerControl.OnLeaveBox();
	}

	public void HideAnimalName(bool _hide)
	{
		if(nameText != null)
		{
			nameText.gameObject.SetActive(!_hide);
		}
	}
}
