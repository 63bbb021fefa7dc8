// Stand-in for UnityEngine.Component, Behaviour, MonoBehaviour and the coroutine yield types.
using System;
using System.Collections;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's Component, this stub has no CompareTag, GetComponentInParent,
    /// BroadcastMessage or SendMessageUpwards, and offers SendMessage only with an options argument
    /// or a value argument.
    /// </summary>
    public class Component : Object
    {
        internal GameObject m_gameObject;
        internal bool m_awoken;

        public GameObject gameObject { get { return m_gameObject; } }
        public Transform transform { get { return m_gameObject.m_transform; } }
        public string tag { get { return m_gameObject.tag; } set { m_gameObject.tag = value; } }
        internal override string GetName() { return m_gameObject != null ? m_gameObject.name : m_name; }
        internal override void SetName(string _name) { m_gameObject.name = _name; }

        public Component GetComponent(Type _type) { return m_gameObject.GetComponent(_type); }
        public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return m_gameObject.GetComponents<T>(); }
        public Component GetComponentInChildren(Type _t) { return m_gameObject.GetComponentInChildren(_t); }
        public T GetComponentInChildren<T>() { return m_gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return m_gameObject.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool _includeInactive) { return m_gameObject.GetComponentsInChildren<T>(_includeInactive); }
        public void SendMessage(string _methodName, SendMessageOptions _options) { m_gameObject.SendMessage(_methodName, null, _options); }
        public void SendMessage(string _methodName, object _value) { m_gameObject.SendMessage(_methodName, _value); }
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;
        internal bool m_enableCalled;
        internal bool m_started;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value)
                {
                    return;
                }
                m_enabled = value;
                if (m_awoken && m_gameObject.activeInHierarchy)
                {
                    Engine.SetEnableState(this, value);
                }
            }
        }

        public bool isActiveAndEnabled { get { return m_enabled && m_gameObject.activeInHierarchy; } }
    }

    /// <summary>
    /// This stub offers only StartCoroutine with an enumerator, StopAllCoroutines and print, while
    /// Unity's MonoBehaviour also has StopCoroutine, Invoke, InvokeRepeating and CancelInvoke.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator _routine) { return Engine.StartCoroutine(this, _routine); }
        public void StopAllCoroutines() { Engine.coroutines.RemoveAll(co => co.owner == this); }
        public static void print(object _message) { Debug.Log(_message); }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float _seconds) { seconds = _seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal System.Collections.Generic.Stack<IEnumerator> stack = new System.Collections.Generic.Stack<IEnumerator>();
        internal object wait;
        internal float waitUntil;
        internal int yieldFrame;
        internal bool done;
    }
}
