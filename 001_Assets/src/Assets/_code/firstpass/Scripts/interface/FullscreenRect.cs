/*
 * Covers the whole screen with one solid color by painting a 16x16 texture in that color. Without
 * useOnGUI the texture goes into an added GUITexture that is resized to the screen each
 * LateUpdate. With useOnGUI, OnGUI draws it at a depth taken from the UIElement's zIndex.
 * LateUpdate repaints the texture whenever the public color has changed.
 */
using UnityEngine;

public class FullscreenRect : MonoBehaviour
{
    public Color32 color;
    private Color32 currentColor;

    public bool useOnGUI = false;

    private Texture2D tex;
    private GUITexture guitex;

    private UIElement uiElement;
	
	protected void Awake()
    {
        uiElement = GetComponent<UIElement>();
		
		tex = new Texture2D(16, 16);
		ApplyColor();
		
		if(useOnGUI == false)
        {
	        transform.localScale = new Vector3(0, 0, 1);
	        guitex = gameObject.AddComponent<GUITexture>();
	        guitex.texture = tex;
		}
	}
	
	public void ApplyColor()
    {
        // Recording the painted color lets LateUpdate spot a later change and repaint only then.
        currentColor = color;

		for(int w = 0; w < tex.width; w++)
        {
			for(int h = 0; h < tex.height; h++)
            {
				tex.SetPixel(w, h, color);
			}
		}
		// SetPixel only edits the texture's CPU copy, and Apply uploads the changes so they show.
		tex.Apply();
	}
	
	protected void LateUpdate()
    {
        if(Utils.AreColorsEqual(color, currentColor) == false)
        {
            ApplyColor();
        }

        if(useOnGUI == false)
        {
            guitex.pixelInset = new Rect(0, 0, Screen.width, Screen.height);
        }
	}
	
	protected void OnGUI()
    {
        if(useOnGUI == false)
        {
            return;
        }
		Rect rect = new Rect(0, 0, Screen.width, Screen.height);
        // uiElement is looked up in Awake, so OnGUI mode needs a UIElement on this GameObject.
        GUI.depth = 10000 - uiElement.zIndex;
		GUI.DrawTexture(rect, tex);
	}
}
