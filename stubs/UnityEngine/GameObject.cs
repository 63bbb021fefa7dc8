// Stand-in for UnityEngine.GameObject: components, activation with Awake/OnEnable/OnDisable, Find, SendMessage.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal List<Component> m_components = new List<Component>();
        internal bool m_active = true;
        internal bool m_asset;
        internal Transform m_transform;

        /// <summary>
        /// Any integer is accepted here, while Unity only allows layers 0 to 31 and reports an
        /// error for others.
        /// </summary>
        public int layer;
        /// <summary>
        /// A plain field here takes any string, while Unity reports an error when an undefined tag
        /// is set.
        /// </summary>
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string _name) : this(_name, false, false) { }

        internal GameObject(string _name, bool _asset, bool _rect)
        {
            m_name = _name;
            m_asset = _asset;
            m_transform = _rect ? new RectTransform() : new Transform();
            Attach(m_transform);
            if (!_asset)
            {
                Engine.objects.Add(this);
            }
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return m_transform; } }
        public bool activeSelf { get { return m_active; } }
        public bool activeInHierarchy { get { return !m_asset && !m_destroyed && ActiveChain(); } }

        internal bool ActiveChain()
        {
            return m_active && (m_transform.m_parent == null || m_transform.m_parent.m_gameObject.ActiveChain());
        }

        /// <summary>
        /// An undefined tag simply gives false here, unlike Unity, which reports an error for it.
        /// </summary>
        public bool CompareTag(string _tag) { return tag == _tag; }

        public void SetActive(bool _value)
        {
            if (m_active == _value)
            {
                return;
            }
            bool was = activeInHierarchy;
            m_active = _value;
            if (was != activeInHierarchy)
            {
                Engine.ActiveChanged(this, !was);
            }
        }

        internal void Attach(Component _c)
        {
            _c.m_gameObject = this;
            m_components.Add(_c);
        }

        internal Component AddComponentInternal(Type _type)
        {
            foreach (RequireComponent req in _type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (req.m_Type0 != null && GetComponent(req.m_Type0) == null)
                {
                    AddComponentInternal(req.m_Type0);
                }
            }
            if (_type == typeof(RectTransform) || _type == typeof(Transform))
            {
                return m_transform;
            }
            Component c = (Component)Activator.CreateInstance(_type, true);
            Attach(c);
            return c;
        }

        public Component AddComponent(Type _componentType)
        {
            int first = m_components.Count;
            Component c = AddComponentInternal(_componentType);
            if (activeInHierarchy && !Engine.loading)
            {
                for (int i = first; i < m_components.Count; i++)
                {
                    Engine.Awaken(m_components[i]);
                }
            }
            return c;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component GetComponent(Type _type)
        {
            foreach (Component c in m_components)
            {
                if (_type.IsInstanceOfType(c) && !c.m_destroyed)
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component[] GetComponents(Type _type) { return (Component[])Collect(_type, false, false, typeof(Component)); }
        public T[] GetComponents<T>() { return (T[])Collect(typeof(T), false, false, typeof(T)); }

        public Component GetComponentInChildren(Type _type)
        {
            Component[] all = (Component[])Collect(_type, true, false, typeof(Component));
            return all.Length > 0 ? all[0] : null;
        }

        public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }
        public Component[] GetComponentsInChildren(Type _type) { return (Component[])Collect(_type, true, false, typeof(Component)); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool _includeInactive) { return (T[])Collect(typeof(T), true, _includeInactive, typeof(T)); }

        private System.Array Collect(Type _type, bool _children, bool _includeInactive, Type _arrayType)
        {
            List<Component> found = new List<Component>();
            CollectInto(found, _type, _children, _includeInactive);
            System.Array result = System.Array.CreateInstance(_arrayType, found.Count);
            for (int i = 0; i < found.Count; i++)
            {
                result.SetValue(found[i], i);
            }
            return result;
        }

        private void CollectInto(List<Component> _found, Type _type, bool _children, bool _includeInactive)
        {
            if (_children && !_includeInactive && !ActiveChain())
            {
                return;
            }
            foreach (Component c in m_components)
            {
                if (_type.IsInstanceOfType(c) && !c.m_destroyed)
                {
                    _found.Add(c);
                }
            }
            if (_children)
            {
                foreach (Transform child in m_transform.m_children.ToArray())
                {
                    child.m_gameObject.CollectInto(_found, _type, true, _includeInactive);
                }
            }
        }

        public static GameObject Find(string _name)
        {
            if (string.IsNullOrEmpty(_name))
            {
                return null;
            }
            foreach (GameObject go in Engine.objects)
            {
                if (go.activeInHierarchy && Transform.MatchesPath(go.m_transform, _name))
                {
                    return go;
                }
            }
            return null;
        }

        public void SendMessage(string _methodName) { SendMessage(_methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string _methodName, SendMessageOptions _options) { SendMessage(_methodName, null, _options); }
        public void SendMessage(string _methodName, object _value) { SendMessage(_methodName, _value, SendMessageOptions.RequireReceiver); }

        public void SendMessage(string _methodName, object _value, SendMessageOptions _options)
        {
            if (!Deliver(_methodName, _value) && _options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + _methodName + " has no receiver!");
            }
        }

        /// <summary>
        /// No error is logged here when nothing receives the message, while Unity's default
        /// RequireReceiver option reports one.
        /// </summary>
        public void BroadcastMessage(string _methodName)
        {
            if (!activeInHierarchy)
            {
                return;
            }
            Deliver(_methodName, null);
            foreach (Transform child in m_transform.m_children.ToArray())
            {
                child.m_gameObject.BroadcastMessage(_methodName);
            }
        }

        private bool Deliver(string _methodName, object _value)
        {
            if (!activeInHierarchy)
            {
                return false;
            }
            bool received = false;
            foreach (Component c in m_components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.m_destroyed)
                {
                    continue;
                }
                MethodInfo m = Engine.FindMethod(c.GetType(), _methodName, _value);
                if (m != null)
                {
                    received = true;
                    Engine.Invoke(c, m, m.GetParameters().Length == 0 ? null : new object[] { _value });
                }
            }
            return received;
        }
    }
}
