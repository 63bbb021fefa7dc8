/*
 * Stretches the GameObject's GUITexture into a strip along the top of the screen, sized by
 * UIScaleManager's scale and inset by left and right padding. With useOnGUI false, Update rewrites
 * the GUITexture's pixel inset every frame. With useOnGUI true, Start adds a UIElement and hides
 * the GUITexture, and OnGUI draws the same texture itself at a depth taken from zIndex.
 */
using UnityEngine;

public class BorderTexture : MonoBehaviour
{
    public int zIndex = 0;
    public bool useOnGUI = false;

    private UIElement uiElement;

    public float paddingXLeft = 0f;
    public float paddingXRight = 0f;	

	protected void Start() 
    {
        if(useOnGUI == true)
        {
            uiElement = gameObject.AddComponent<UIElement>();
            uiElement.zIndex = zIndex;
            GetComponent<GUITexture>().enabled = false;
        }
			
        // Calling Update once here lays out the strip before the first frame is drawn.
        Update();
	}

	protected void Update() 
    {
        if(useOnGUI == false)
        {
            float scale = UIScaleManager.GetScale();
            float height = GetComponent<GUITexture>().texture.height * scale;
            // The y of Screen.height minus the scaled height puts the strip's bottom edge that far
            // above the screen's bottom, so its top edge meets the top of the screen.
            GetComponent<GUITexture>().pixelInset = new Rect(paddingXLeft * scale, Screen.height - height, Screen.width - paddingXRight * scale * 2, height);
            // A zero scale leaves the pixel inset as the only thing that sets the on-screen size.
            transform.localScale = Vector3.zero;

            Vector3 temp = Vector3.zero;
            temp.z = zIndex;
            transform.localPosition = temp;
        }
	}

	protected void OnGUI()
    {
        if(useOnGUI == false)
        {
            return;
        }

        float scale = UIScaleManager.GetScale();
		Vector2 position = uiElement.GetAccumulatedPosition();
		
		Texture texture = GetComponent<GUITexture>().texture;
		Vector2 size = new Vector2(0, 0);
		if(texture != null)
        {
			size.x = Screen.width / scale;
			size.y = texture.height;
		}
		
		Rect rect = new Rect(position.x, position.y, size.x - paddingXRight * 2, size.y);
        rect = UIScaleManager.ApplyScaleInfo(rect);

        // overwrites
        rect.x = paddingXLeft * scale;
        rect.y = 0;

        // A higher zIndex gives a lower GUI.depth, and lower depths draw on top.
        GUI.depth = 10000 - zIndex;
		GUI.DrawTexture(rect, texture);
	}
}
