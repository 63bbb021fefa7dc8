using UnityEngine;

[RequireComponent(typeof(UIElement))]
public class UITexture : MonoBehaviour
{
    public Texture2D texture;

    private UIElement uiElement;
    // the size of the last texture: without a texture (a pressed button that has no pressed texture) the rect keeps it
    private Vector2 size;

    public void Awake()
    {
        uiElement = GetComponent<UIElement>();
    }

    // gui coordinates, origin top left
    public Rect GetRect()
    {
        Vector2 pos = uiElement.GetAccumulatedPosition();
        if(texture != null)
        {
            size = new Vector2(texture.width, texture.height);
        }
        Rect rect = UIScaleManager.ApplyScaleInfo(new Rect(pos.x, pos.y, size.x, size.y));
        rect.y = Screen.height - rect.y - rect.height;
        return rect;
    }

    protected void OnGUI()
    {
        if(texture == null)
        {
            return;
        }

        GUI.depth = 10000 - uiElement.zIndex;
        GUI.DrawTexture(GetRect(), texture);
    }
}
