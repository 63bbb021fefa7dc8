// Stand-in for Unity's uGUI (UnityEngine.UI, Canvas, EventSystem): components that hold state; Button.Press (a tap from the host)
// runs the onClick calls written in the scene file, EventTrigger.Pointer (a touch's press and release) its pointerDown and pointerUp calls.
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        public int sortingOrder;
    }
}

namespace UnityEngine.Events
{
    // one onClick entry: a method of the target (a GameObject or component) or of another component on its GameObject,
    // called with no argument or with arg (converted to the parameter's bool/int/float/string type) or objArg (an object parameter)
    [System.Serializable]
    public class PersistentCall
    {
        public Object target;
        public string method;
        public string arg;
        public Object objArg;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
        public GameObject currentSelectedGameObject { get; private set; }
        public void SetSelectedGameObject(GameObject _selected) { currentSelectedGameObject = _selected; }
    }

    // only the two events the scene uses
    public class EventTrigger : Behaviour
    {
        public PersistentCall[] pointerDown;
        public PersistentCall[] pointerUp;

        internal void Pointer(bool _down)
        {
            if (!isActiveAndEnabled) return;
            foreach (PersistentCall c in (_down ? pointerDown : pointerUp) ?? new PersistentCall[0])
            {
                if (!UI.Button.Invoke(c)) Debug.LogError("EventTrigger " + name + ": no method " + c.method + " on " + c.target);
            }
        }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : Behaviour
    {
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public class Text : Graphic
    {
        public string text;
        public Font font;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
        public Image image { get { return GetComponent<Image>(); } }
    }

    public class Button : Selectable
    {
        public PersistentCall[] onClick;

        internal void Press()
        {
            if (!interactable || !isActiveAndEnabled) return;
            foreach (PersistentCall c in onClick ?? new PersistentCall[0])
            {
                if (!Invoke(c)) Debug.LogError("Button " + name + ": no method " + c.method + " on " + c.target);
            }
        }

        internal static bool Invoke(PersistentCall _c)
        {
            if (_c.target == null) return false;
            GameObject go = _c.target as GameObject ?? ((Component)_c.target).gameObject;
            bool hasArg = _c.objArg != null || !string.IsNullOrEmpty(_c.arg);
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
            foreach (object o in new object[] { _c.target }.Concat(go.GetComponents(typeof(Component))))
            {
                MethodInfo m = o.GetType().GetMethods(all).Where(x => x.Name == _c.method && x.GetParameters().Length < 2)
                    .OrderBy(x => x.GetParameters().Length == 1 != hasArg).FirstOrDefault();
                if (m == null) continue;
                ParameterInfo[] p = m.GetParameters();
                System.Type t = p.Length == 1 ? p[0].ParameterType : null;
                object a = t == null ? null : typeof(Object).IsAssignableFrom(t) ? _c.objArg : System.Convert.ChangeType(_c.arg, t, CultureInfo.InvariantCulture);
                try { m.Invoke(m.IsStatic ? null : o, t == null ? null : new object[] { a }); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
                return true;
            }
            return false;
        }
    }

    public abstract class LayoutGroup : Behaviour
    {
        public RectOffset padding = new RectOffset(0, 0, 0, 0);
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize = new Vector2(100f, 100f);
        public Vector2 spacing;
    }
}
