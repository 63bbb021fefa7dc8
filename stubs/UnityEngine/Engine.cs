// Stand-in for Unity's player loop: engine messages, coroutines, end-of-frame destruction, the log.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<Object> destroyQueue = new List<Object>();
        internal static List<Action> later = new List<Action>();
        internal static bool loading;
        internal static int frameCount;
        internal static float time;
        internal static Action<string> logger;
        private static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        internal static void Log(string _line)
        {
            if (logger != null)
            {
                logger(_line);
            }
            else
            {
                Console.WriteLine(_line);
            }
        }

        internal static void Later(Action _a) { later.Add(_a); }

        // the most derived method of that name taking no argument, or one argument when a value is given
        internal static MethodInfo FindMethod(Type _type, string _name, object _value)
        {
            string key = _type.FullName + "." + _name + (_value == null ? "" : ":" + _value.GetType().FullName);
            MethodInfo found;
            if (methods.TryGetValue(key, out found))
            {
                return found;
            }
            for (Type t = _type; t != null && found == null && t != typeof(Behaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != _name)
                    {
                        continue;
                    }
                    ParameterInfo[] p = m.GetParameters();
                    if (p.Length == 1 && _value != null && p[0].ParameterType.IsInstanceOfType(_value))
                    {
                        found = m;
                        break;
                    }
                    if (p.Length == 0)
                    {
                        found = m;
                    }
                }
            }
            methods[key] = found;
            return found;
        }

        internal static object Invoke(Component _c, MethodInfo _m, object[] _args)
        {
            try
            {
                return _m.Invoke(_c, _args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return null;
        }

        internal static void Message(Component _c, string _name, object _value = null)
        {
            MethodInfo m = FindMethod(_c.GetType(), _name, _value);
            if (m != null)
            {
                object r = Invoke(_c, m, m.GetParameters().Length == 0 ? null : new object[] { _value });
                if (r is IEnumerator routine && _c is MonoBehaviour mb)
                {
                    StartCoroutine(mb, routine);
                }
            }
        }

        // Awake once, then OnEnable when enabled
        internal static void Awaken(Component _c)
        {
            if (_c.m_destroyed || !_c.m_gameObject.activeInHierarchy)
            {
                return;
            }
            if (!_c.m_awoken)
            {
                _c.m_awoken = true;
                if (_c is Behaviour)
                {
                    Message(_c, "Awake");
                }
            }
            if (_c is Behaviour b && b.m_enabled && !b.m_enableCalled && b.m_gameObject.activeInHierarchy)
            {
                SetEnableState(b, true);
            }
        }

        internal static void SetEnableState(Behaviour _b, bool _on)
        {
            if (_b.m_enableCalled == _on)
            {
                return;
            }
            _b.m_enableCalled = _on;
            Message(_b, _on ? "OnEnable" : "OnDisable");
        }

        internal static void ActiveChanged(GameObject _go, bool _nowActive)
        {
            List<GameObject> tree = new List<GameObject>();
            Collect(_go, tree);
            foreach (GameObject go in tree)
            {
                if (_nowActive)
                {
                    foreach (Component c in go.m_components.ToArray())
                    {
                        Awaken(c);
                    }
                }
                else
                {
                    foreach (Component c in go.m_components.ToArray())
                    {
                        if (c is Behaviour b)
                        {
                            SetEnableState(b, false);
                        }
                    }
                    coroutines.RemoveAll(co => co.owner.m_gameObject == go);
                }
            }
        }

        internal static void Collect(GameObject _go, List<GameObject> _into)
        {
            _into.Add(_go);
            foreach (Transform child in _go.m_transform.m_children.ToArray())
            {
                Collect(child.m_gameObject, _into);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour _owner, IEnumerator _routine)
        {
            if (!_owner.m_gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + _owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine();
            co.owner = _owner;
            co.stack.Push(_routine);
            Advance(co);
            if (!co.done)
            {
                coroutines.Add(co);
            }
            return co;
        }

        private static void Advance(Coroutine _co)
        {
            while (_co.stack.Count > 0)
            {
                IEnumerator top = _co.stack.Peek();
                bool more = false;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    _co.stack.Clear();
                    break;
                }
                if (!more)
                {
                    _co.stack.Pop();
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    _co.stack.Push(nested);
                    continue;
                }
                _co.wait = top.Current;
                _co.yieldFrame = frameCount;
                if (_co.wait is WaitForSeconds w)
                {
                    _co.waitUntil = time + w.seconds;
                }
                return;
            }
            _co.done = true;
        }

        private static bool Ready(Coroutine _co, bool _endOfFrame)
        {
            if (_co.wait is WaitForEndOfFrame)
            {
                return _endOfFrame;
            }
            if (_endOfFrame || _co.yieldFrame >= frameCount)
            {
                return false;
            }
            if (_co.wait is WaitForSeconds)
            {
                return time >= _co.waitUntil;
            }
            return !(_co.wait is Coroutine other) || other.done;
        }

        private static void RunCoroutines(bool _endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.owner.m_destroyed || !co.owner.m_gameObject.activeInHierarchy)
                {
                    co.done = true;
                }
                else if (!co.done && Ready(co, _endOfFrame))
                {
                    Advance(co);
                }
            }
            coroutines.RemoveAll(co => co.done);
        }

        private static List<Behaviour> Behaviours()
        {
            List<Behaviour> list = new List<Behaviour>();
            foreach (GameObject go in objects.ToArray())
            {
                foreach (Component c in go.m_components)
                {
                    if (c is Behaviour b)
                    {
                        list.Add(b);
                    }
                }
            }
            return list;
        }

        private static bool Live(Behaviour _b) { return !_b.m_destroyed && _b.m_enabled && _b.m_awoken && _b.m_gameObject.activeInHierarchy; }

        internal static void Broadcast(string _name, object _value = null)
        {
            foreach (Behaviour b in Behaviours())
            {
                if (Live(b) && b is MonoBehaviour)
                {
                    Message(b, _name, _value);
                }
            }
        }

        internal static void Frame(float _step)
        {
            frameCount++;
            Time.Advance(_step);
            time += Time.deltaTime;
            Input.BeginFrame();
            Action[] due = later.ToArray();
            later.Clear();
            foreach (Action a in due)
            {
                a();
            }
            List<Behaviour> all = Behaviours();
            foreach (Behaviour b in all)
            {
                if (Live(b) && !b.m_started)
                {
                    b.m_started = true;
                    Message(b, "Start");
                }
            }
            foreach (Behaviour b in all)
            {
                if (Live(b) && b.m_started)
                {
                    Message(b, "Update");
                }
            }
            RunCoroutines(false);
            foreach (Behaviour b in Behaviours())
            {
                if (Live(b) && b.m_started)
                {
                    Message(b, "LateUpdate");
                }
            }
            GUI.BeginFrame();
            foreach (Behaviour b in Behaviours())
            {
                // OnGUI runs once per frame here, while Unity calls it once for each GUI event,
                // which includes at least a layout and a repaint pass every frame.
                if (Live(b) && b.m_started && FindMethod(b.GetType(), "OnGUI", null) != null)
                {
                    GUI.owner = b.m_gameObject;
                    Message(b, "OnGUI");
                }
            }
            GUI.owner = null;
            // Unity destroys before rendering, so WaitForEndOfFrame comes after the frame's OnDestroy
            DestroyQueued();
            RunCoroutines(true);
            DestroyQueued();
        }

        internal static void Destroy(Object _obj, bool _now)
        {
            if (Object.IsNull(_obj))
            {
                return;
            }
            if (!_now)
            {
                if (!destroyQueue.Contains(_obj))
                {
                    destroyQueue.Add(_obj);
                }
                return;
            }
            if (_obj is GameObject go)
            {
                DestroyGameObject(go);
            }
            else if (_obj is Component c)
            {
                DestroyComponent(c);
            }
            else
            {
                _obj.m_destroyed = true;
            }
        }

        internal static void DestroyQueued()
        {
            while (destroyQueue.Count > 0)
            {
                Object o = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                Destroy(o, true);
            }
        }

        private static void DestroyComponent(Component _c)
        {
            // Destroying a Transform is silently ignored here, while Unity refuses it with an
            // error message.
            if (_c is Transform)
            {
                return;
            }
            if (_c is Behaviour b && b.m_gameObject.activeInHierarchy)
            {
                SetEnableState(b, false);
            }
            if (_c.m_awoken && _c is Behaviour)
            {
                Message(_c, "OnDestroy");
            }
            _c.m_destroyed = true;
            _c.m_gameObject.m_components.Remove(_c);
            coroutines.RemoveAll(co => co.owner == _c);
        }

        private static void DestroyGameObject(GameObject _go)
        {
            List<GameObject> tree = new List<GameObject>();
            Collect(_go, tree);
            if (_go.activeInHierarchy)
            {
                foreach (GameObject go in tree)
                {
                    foreach (Component c in go.m_components.ToArray())
                    {
                        if (c is Behaviour b)
                        {
                            SetEnableState(b, false);
                        }
                    }
                }
            }
            foreach (GameObject go in tree)
            {
                foreach (Component c in go.m_components.ToArray())
                {
                    if (c.m_awoken && c is Behaviour && !c.m_destroyed)
                    {
                        Message(c, "OnDestroy");
                    }
                    c.m_destroyed = true;
                }
                go.m_destroyed = true;
                objects.Remove(go);
                coroutines.RemoveAll(co => co.owner.m_gameObject == go);
            }
            if (_go.m_transform.m_parent != null)
            {
                _go.m_transform.m_parent.m_children.Remove(_go.m_transform);
                _go.m_transform.m_parent = null;
            }
        }

        // everything of the running scene goes, statics stay (like leaving play mode without a domain reload)
        internal static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.m_destroyed && go.m_transform.m_parent == null)
                {
                    try
                    {
                        DestroyGameObject(go);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
            objects.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            later.Clear();
            frameCount = 0;
            time = 0f;
        }
    }
}
