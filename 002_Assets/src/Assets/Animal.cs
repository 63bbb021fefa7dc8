/*
 * Drives one animal inside its AnimalBox. Each frame it asks its TargetFollower whether a new
 * target is needed, and if so it gets one from the box, which decides where the animal may go.
 * SetBox parents the animal to a box and places it at the box start position. From then on, box
 * and animal call into each other for targets, teleports and collider changes. UseItem merges an
 * item's properties into the animal's properties.
 */
using UnityEngine;

[RequireComponent(typeof(AnimationQueue))]
public class Animal : MonoBehaviour 
{
	public AnimalProperties props;
	public Texture2D portrait;
	
	private TargetFollower follower;
	private AnimalBox box;
	
	public void Awake()
	{
		follower = gameObject.GetComponent<TargetFollower>();
	}
	
	public void Update()
	{
		if(follower.NeedsNewTarget())
		{
			if(follower.DEBUG)
			{
				Debug.Log("animal needs new target (animal)");
			}
			
			SetRandomTarget();
		}

		// While the door is shut and the follower still aims at the door target, the follower is
		// sent back to its previous target so the animal does not pass through the closed door.
		if(box.IsAnimialRunningThroughClosingDoor())
		{
			follower.target = follower.lastTarget;
		}
	}

	public AnimalBox GetBox()
	{
		return box;
	}

	public void SetBox(AnimalBox _box)
	{
		box = _box;
		transform.parent = box.gameObject.transform;
		transform.position = box.GetStartPos();
		SetRandomTarget();
		// The collider stays off while the camera is not on this box; AnimalBox.OnIsTarget turns
		// it back on.
		if(!box.HasCameraFocus())
		{
			SetColliderEnabled(false);
		}
	}

	private void SetRandomTarget()
	{
		if(box == null)
		{
			return;
		}

		AnimalTarget target = box.GetNewTarget(follower.target as AnimalTarget);
		// When the box hands back the current target again and it is the Outdoor one, MoveInBox is
		// called on it before it is reassigned.
		if(follower.target == target && target.type == AnimalTargetType.Outdoor)
		{
			target.MoveInBox();
		}
		follower.target = target;
	}

	public void UseItem(Item _item)
	{
		props.properties.Apply(_item.template.properties);
		print("new animal properties: " + props.properties);

		if(_item.template.targetType == AnimalTargetType.SpecialFood)
		{
			props.gotSpecialFoodToday = true;
		}
	}

	public void GoToBoxCenter()
	{
		AnimalTarget oldTarget = follower.target as AnimalTarget;
		follower.target = box.GetNewTarget(oldTarget);
		AnimationQueue ani = GetComponent<AnimationQueue>();
		ani.SkipAnimation();
	}
	
	public void SetToTarget(AnimalTarget _target)
	{
		follower.target = _target;
		// Teleporting and then resetting the follower places the animal on the target at once
		// instead of walking there.
		follower.TeleportNow();
		follower.Reset();
	}

	public TargetFollower GetFollower()
	{
		return follower;
	}

	public void SetColliderEnabled(bool _enabled)
	{
		Collider coll = gameObject.GetComponentInChildren(typeof(BoxCollider)) as Collider;
		coll.enabled = _enabled;
	}
}
