/*
 * Plays the optional music at the main camera when the popup wakes; Continue then ends the day
 * through the day cycle.
 */
using UnityEngine;

public class DayEndPopup : MonoBehaviour {

	public AudioClip music;

	public void Awake () {
		
		if (music != null) {
			AudioSource.PlayClipAtPoint(music, Camera.main.transform.position);
		}
	}

	public void OnContinue (EventInfo _info) {
		
		Game.GetDayCycle().EndDay();
	}
}
