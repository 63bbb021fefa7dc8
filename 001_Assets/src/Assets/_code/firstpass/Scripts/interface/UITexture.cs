using UnityEngine;

[RequireComponent(typeof(UIElement))]
public class UITexture : MonoBehaviour
{
    public Texture2D texture;

    private UIElement uiElement;

    public void Awake()
    {
        uiElement = GetComponent<UIElement>();
    }

    // gui coordinates, origin top left
    public Rect GetRect()
    {
        Vector2 pos = uiElement.GetAccumulatedPosition();
        Rect rect = new Rect(pos.x, pos.y, 0, 0);
        if(texture != null)
        {
            rect.width = texture.width;
            rect.height = texture.height;
        }
        rect = UIScaleManager.ApplyScaleInfo(rect);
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
