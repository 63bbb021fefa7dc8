using UnityEngine;

public class HUDFPS : MonoBehaviour {
	public float updateInterval = 0.5f;

	private float accum = 0f;
	private int frames = 0;
	private float timeLeft = 0f;

	protected void Update() {
		timeLeft -= Time.deltaTime;
		accum += 1f / Time.deltaTime;
		frames++;

		if( timeLeft <= 0f ) {
			GetComponent<GUIText>().text = (accum / frames).ToString("F1") + " FPS";
			timeLeft = updateInterval;
			accum = 0f;
			frames = 0;
		}
	}

	protected void OnDisable() {
		GetComponent<GUIText>().text = "";
	}
}
