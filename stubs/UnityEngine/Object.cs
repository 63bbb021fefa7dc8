// Stand-in for UnityEngine.Object: names, Unity-style null for destroyed objects, Instantiate, Destroy, FindObjectOfType.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        internal string m_name = "";
        internal bool m_destroyed;

        public string name { get { return GetName(); } set { SetName(value); } }
        internal virtual string GetName() { return m_name; }
        internal virtual void SetName(string _name) { m_name = _name; }

        internal static bool IsNull(Object _o) { return ReferenceEquals(_o, null) || _o.m_destroyed; }

        public static bool operator ==(Object _x, Object _y)
        {
            bool xNull = IsNull(_x), yNull = IsNull(_y);
            return xNull || yNull ? xNull && yNull : ReferenceEquals(_x, _y);
        }

        public static bool operator !=(Object _x, Object _y) { return !(_x == _y); }
        public static implicit operator bool(Object _o) { return !IsNull(_o); }
        public override bool Equals(object _o) { return _o is Object o ? this == o : _o == null && m_destroyed; }
        public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }
        /// <summary>
        /// Unity guarantees a unique instance ID for each object. This stub returns the runtime
        /// hash code, which two live objects can share.
        /// </summary>
        public int GetInstanceID() { return RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static T Instantiate<T>(T _original) where T : Object { return (T)SceneFile.Clone(_original); }
        public static Object Instantiate(Object _original) { return SceneFile.Clone(_original); }
        public static void Destroy(Object _obj) { Engine.Destroy(_obj, false); }
        public static void DestroyImmediate(Object _obj) { Engine.Destroy(_obj, true); }
        /// <summary>
        /// The asset flag is ignored here, whereas Unity refuses to destroy assets unless it is
        /// true.
        /// </summary>
        public static void DestroyImmediate(Object _obj, bool _allowDestroyingAssets) { Engine.Destroy(_obj, true); }
        /// <summary>
        /// Empty here, whereas Unity keeps the target alive across scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object _target) { }

        public static Object[] FindObjectsOfType(Type _type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in Engine.objects.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                if (_type == typeof(GameObject))
                {
                    found.Add(go);
                    continue;
                }
                foreach (Component c in go.m_components)
                {
                    if (_type.IsInstanceOfType(c) && !c.m_destroyed)
                    {
                        found.Add(c);
                    }
                }
            }
            Object[] result = (Object[])System.Array.CreateInstance(_type, found.Count);
            found.CopyTo(result);
            return result;
        }

        public static Object FindObjectOfType(Type _type)
        {
            Object[] all = FindObjectsOfType(_type);
            return all.Length > 0 ? all[0] : null;
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TextAreaAttribute : Attribute { public TextAreaAttribute(int _minLines, int _maxLines) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string _menuName) { } }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type _requiredComponent) { m_Type0 = _requiredComponent; }
    }
}
