// Stand-in for Unity's immediate-mode GUI (GUI, GUILayout, GUIStyle) and the legacy GUIElements (GUITexture, GUIText).
// Nothing is drawn: each GUI call of the frame is recorded in GUI.records so the host can tell what the screen shows.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    [System.Serializable]
    public class GUIStyleState
    {
        public Color textColor;
    }

    [System.Serializable]
    public class GUIStyle
    {
        public static GUIStyle none { get; } = new GUIStyle();
        public Font font;
        public int fontSize;
        public bool wordWrap;
        public TextAnchor alignment;
        public GUIStyleState normal = new GUIStyleState();
    }

    public sealed class GUILayoutOption { }

    internal class GUIRecord
    {
        public string kind; // "label", "button", "box" or "texture"
        public Rect rect;   // GUI coordinates: origin top-left
        public string text;
        public Texture texture;
        public GameObject owner;
        public int depth;
    }

    public class GUI
    {
        internal static List<GUIRecord> records = new List<GUIRecord>();
        internal static GameObject owner;
        public static int depth;
        public static Color color = Color.white;

        internal static void BeginFrame() { records.Clear(); }

        private static void Add(string _kind, Rect _rect, string _text, Texture _texture)
        {
            records.Add(new GUIRecord { kind = _kind, rect = _rect, text = _text, texture = _texture, owner = owner, depth = depth });
        }

        public static void Label(Rect _position, string _text, GUIStyle _style = null) { Add("label", _position, _text, null); }
        public static void Box(Rect _position, string _text) { Add("box", _position, _text, null); }
        public static void DrawTexture(Rect _position, Texture _image) { Add("texture", _position, null, _image); }
        public static void DrawTextureWithTexCoords(Rect _position, Texture _image, Rect _texCoords) { Add("texture", _position, null, _image); }

        // true when the mouse button went up this frame over the button
        public static bool Button(Rect _position, string _text, GUIStyle _style = null)
        {
            Add("button", _position, _text, null);
            Vector3 m = Input.mousePosition;
            return Input.GetMouseButtonUp(0) && _position.Contains(new Vector2(m.x, Screen.height - m.y));
        }
    }

    // items are stacked top-down in the area, 30 pixels high, as wide as the area
    public class GUILayout
    {
        private static Rect area;
        private static float y;

        public static void BeginArea(Rect _screenRect) { area = _screenRect; y = 0f; }
        public static void EndArea() { BeginArea(new Rect(0f, 0f, Screen.width, Screen.height)); }
        public static void Box(string _text, params GUILayoutOption[] _options) { GUI.Box(Next(), _text); }
        public static bool Button(string _text, params GUILayoutOption[] _options) { return GUI.Button(Next(), _text); }

        private static Rect Next()
        {
            y += 30f;
            return new Rect(area.x, area.y + y - 30f, area.width, 30f);
        }
    }

    public class GUIElement : Behaviour
    {
        public virtual bool HitTest(Vector3 _screenPosition) { return false; }
    }

    public sealed class GUITexture : GUIElement
    {
        public Texture texture;
        public Rect pixelInset; // screen pixels, origin bottom-left, offset by the transform's viewport position
        public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);

        public override bool HitTest(Vector3 _screenPosition)
        {
            Vector3 p = transform.position;
            return new Rect(pixelInset.x + p.x * Screen.width, pixelInset.y + p.y * Screen.height, pixelInset.width, pixelInset.height).Contains(_screenPosition);
        }
    }

    public sealed class GUIText : GUIElement
    {
        public string text;
        public Font font;
        public Color color = Color.white;
    }
}
