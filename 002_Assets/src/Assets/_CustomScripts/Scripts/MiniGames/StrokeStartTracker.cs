/*
 * Shows the stroke and brush buttons for this box's animal on each frame where all of these hold:
 * the camera targets the box, an animal is present, no minigame is running, and the animal's
 * follower target is of type Pose. OnIsTarget and OnTargetLost switch this tracking on and off.
 */
using UnityEngine;

[RequireComponent(typeof(AnimalBox))]
public class StrokeStartTracker : MonoBehaviour {
	private AnimalBox box = null;
	private bool cameraAtBox = false;

	public bool enableStroke = true;
	public bool enableBrush = true;

	public void Awake() {
		box = GetComponent<AnimalBox>();
	}
	
	public void Update() {
		if(!cameraAtBox) {
			return;
		}
		if(box.GetAnimal() == null) {
			return;
		}
		if(MinigameManager.GetActiveGame() != null) {
			return;
		}
		
		TargetFollower followerScript = box.GetAnimal().GetFollower();
		AnimalTarget target = followerScript.target as AnimalTarget;
		if(target.type == AnimalTargetType.Pose) {
			StrokeButtons.SetActiveThisFrame(enableStroke, enableBrush);
		}
	}
	
	public void OnIsTarget() {
		cameraAtBox = true;
	}

	public void OnTargetLost() {
		cameraAtBox = false;
	}
}
