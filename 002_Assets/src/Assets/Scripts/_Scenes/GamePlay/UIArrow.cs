/*
 * Shows an edge-of-screen marker for its object. A GUITexture created on enable tracks a point 1.5
 * units above the object. It is drawn clamped to the screen border only while that point is off
 * screen and no popup is open.
 */
using UnityEngine;

public class UIArrow : MonoBehaviour {
	public Texture2D tex;

	private Rect iconRect;

	private GUITexture guiTex;

	void OnEnable() {
		GameObject go = new GameObject("icon");
		guiTex = go.AddComponent<GUITexture>();
		guiTex.texture = tex;
		// With zero scale, the icon's size and place come from pixelInset alone.
		guiTex.transform.localScale = Vector3.zero;
		guiTex.transform.position = new Vector3(0,0,-1000);
	}

	void OnDisable() {
		// Disabling destroys the icon, and the next OnEnable builds a new one.
		OnDestroy();
	}

	void OnDestroy() {
		if (guiTex != null) {
			Destroy(guiTex.gameObject);
		}
	}

	void Update() {
		Vector3 worldPos = this.transform.position + Vector3.up * 1.5f;

		// dirty fix for positions on the back side of the camera
		Vector3 localPos = Camera.main.transform.InverseTransformPoint(worldPos);
		// Points closer than 4 units in camera space are pushed forward. For example, z 4 stays 4,
		// z 0 moves 40 percent of the way toward 30 and lands at 12, and z -6 reaches 30.
		if (localPos.z <= 4) {
			localPos.z = Mathf.Lerp(localPos.z, 30, Mathf.Abs(localPos.z-4)/10);
			worldPos = Camera.main.transform.TransformPoint(localPos);
		}

		float scale = UIScaleManager.GetScale();
		Vector3 screenPos = Camera.main.WorldToScreenPoint(worldPos);
		// The scaled icon size is subtracted so the whole icon stays on screen.
		float screenMaxX = Screen.width - tex.width * scale;
		float screenMaxY = Screen.height - tex.height * scale;
		if (screenPos.x < 0 || screenPos.x > screenMaxX || screenPos.y < 0 || screenPos.y > screenMaxY) {
			guiTex.enabled = Game.GetMenuController().GetPopup() == null;
			iconRect.x = Mathf.Clamp(screenPos.x, 0, screenMaxX);
			iconRect.y = Mathf.Clamp(screenPos.y, 0, screenMaxY);
			iconRect.width = tex.width * scale;
			iconRect.height = tex.height * scale;
			guiTex.pixelInset = iconRect;
		} else {
			guiTex.enabled = false;
		}
	}	
}
