/*
 * Draws a text label in OnGUI at its UIElement's accumulated position, sized by dimension in
 * design units and scaled to the screen like the rest of the UI. Awake must run before OnGUI,
 * since drawing reads the cached UIElement.
 */
using UnityEngine;

[RequireComponent(typeof(UIElement))]
public class UITextField : MonoBehaviour
{
    public string text = "";
    public Vector2 dimension;
    public Color fontColor = Color.white;
    public FontType fontType;
    public int fontSize = 24;
    public bool render = true;

    private UIElement uiElement;
    private GUIStyle style;

    public void Awake()
    {
        uiElement = GetComponent<UIElement>();
    }

    public void SetText(string _text)
    {
        text = _text;
    }

    public void SetLocalizedText(string _locaId)
    {
        SetText(LocaManager.GetString(_locaId));
    }

    public void SetDimension(float _width, float _height)
    {
        dimension = new Vector2(_width, _height);
    }

    protected void OnGUI()
    {
        if((render == false) || string.IsNullOrEmpty(text))
        {
            return;
        }

        if(style == null)
        {
            style = new GUIStyle();
            style.alignment = TextAnchor.MiddleCenter;
        }

        Font font = FontManager.GetFont(fontType);
        if(font != null)
        {
            style.font = font;
        }
        // Font size follows the UI scale, so 24 at scale 0.5 becomes 12.
        style.fontSize = Mathf.RoundToInt(fontSize * UIScaleManager.GetScale());
        // A zero or negative width turns wrapping off, so the text stays on one line.
        style.wordWrap = dimension.x > 0;
        style.normal.textColor = fontColor;

        Vector2 pos = uiElement.GetAccumulatedPosition();
        Rect rect = UIScaleManager.ApplyScaleInfo(new Rect(pos.x, pos.y, dimension.x, dimension.y));

        // gui is upside down
        rect.y = Screen.height - rect.y - rect.height;

        // A higher zIndex gives a lower depth, which Unity's GUI draws on top.
        GUI.depth = 10000 - uiElement.zIndex;
        GUI.Label(rect, text, style);
    }
}
