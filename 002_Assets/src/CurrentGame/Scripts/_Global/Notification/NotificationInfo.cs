using UnityEngine;

public abstract class NotificationInfo : MonoBehaviour {

	// seconds after leaving the app until the notification shows
	public int delay = 3600;

	// the text of the notification, null when none is needed
	public abstract string GetLocalizedMessage();

	public void OnApplicationPause(bool _pause) {

		if (!_pause) {
			LocalNotification.CancelAll();
			return;
		}

		string message = GetLocalizedMessage();
		if (message != null) {
			LocalNotification.Schedule(delay, message);
		}
	}
}
