// Stand-in for UnityEngine.Transform and RectTransform: hierarchy, local and world position, rotation and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform m_parent;
        internal List<Transform> m_children = new List<Transform>();

        public Vector3 localPosition = Vector3.zero;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get { return m_parent; } set { SetParent(value, true); } }
        public int childCount { get { return m_children.Count; } }
        public Transform GetChild(int _index) { return m_children[_index]; }
        public IEnumerator GetEnumerator() { return m_children.ToArray().GetEnumerator(); }

        public void SetParent(Transform _parent, bool _worldPositionStays)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            bool was = m_gameObject.activeInHierarchy;
            if (m_parent != null)
            {
                m_parent.m_children.Remove(this);
            }
            m_parent = _parent;
            if (_parent != null)
            {
                _parent.m_children.Add(this);
            }
            // Unlike Unity, which also adjusts localScale to keep the world scale when the world
            // position stays, this stub keeps only position and rotation.
            if (_worldPositionStays)
            {
                position = pos;
                rotation = rot;
            }
            if (was != m_gameObject.activeInHierarchy)
            {
                Engine.ActiveChanged(m_gameObject, !was);
            }
        }

        public void SetSiblingIndex(int _index)
        {
            if (m_parent != null)
            {
                m_parent.m_children.Remove(this);
                m_parent.m_children.Insert(Mathf.Clamp(_index, 0, m_parent.m_children.Count), this);
            }
        }

        /// <summary>
        /// A root transform gives 0 here, unlike Unity, which gives its index among the scene's
        /// root objects.
        /// </summary>
        public int GetSiblingIndex() { return m_parent != null ? m_parent.m_children.IndexOf(this) : 0; }

        public Transform FindChild(string _name) { return Find(_name); }

        public Transform Find(string _name)
        {
            Transform t = this;
            foreach (string part in _name.Split('/'))
            {
                t = t.m_children.Find(c => c.m_gameObject.m_name == part);
                if (t == null)
                {
                    return null;
                }
            }
            return t;
        }

        // true when the object is named _path, or _path is a "/"-separated chain of names ending at it
        internal static bool MatchesPath(Transform _t, string _path)
        {
            string[] parts = _path.Trim('/').Split('/');
            for (int i = parts.Length - 1; i >= 0; i--, _t = _t.m_parent)
            {
                if (_t == null || _t.m_gameObject.m_name != parts[i])
                {
                    return false;
                }
            }
            return !_path.StartsWith("/") || _t == null;
        }

        public Vector3 position
        {
            get { return m_parent != null ? m_parent.TransformPoint(localPosition) : localPosition; }
            set { localPosition = m_parent != null ? m_parent.InverseTransformPoint(value) : value; }
        }

        public Quaternion rotation
        {
            get { return m_parent != null ? m_parent.rotation * localRotation : localRotation; }
            set { localRotation = m_parent != null ? Quaternion.Inverse(m_parent.rotation) * value : value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
        public Vector3 lossyScale { get { return m_parent != null ? Vector3.Scale(m_parent.lossyScale, localScale) : localScale; } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        public Vector3 TransformPoint(Vector3 _p)
        {
            Vector3 p = localPosition + localRotation * Vector3.Scale(localScale, _p);
            return m_parent != null ? m_parent.TransformPoint(p) : p;
        }

        public Vector3 InverseTransformPoint(Vector3 _p)
        {
            Vector3 p = m_parent != null ? m_parent.InverseTransformPoint(_p) : _p;
            p = Quaternion.Inverse(localRotation) * (p - localPosition);
            return new Vector3(Div(p.x, localScale.x), Div(p.y, localScale.y), Div(p.z, localScale.z));
        }

        private static float Div(float _a, float _b) { return _b == 0f ? 0f : _a / _b; }

        public Vector3 TransformDirection(Vector3 _d) { return rotation * _d; }
        public Vector3 InverseTransformDirection(Vector3 _d) { return Quaternion.Inverse(rotation) * _d; }
        public void Translate(Vector3 _translation) { position = position + TransformDirection(_translation); }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        /// <summary>
        /// In Unity, offsetMin and offsetMax are tied to sizeDelta and anchoredPosition; here they
        /// are plain fields that change nothing else.
        /// </summary>
        public Vector2 offsetMin;
        public Vector2 offsetMax;

        /// <summary>
        /// Unity computes rect from anchors, pivot and the parent's size; this stub always centres
        /// a box of sizeDelta on the origin.
        /// </summary>
        public Rect rect { get { return new Rect(-sizeDelta.x / 2f, -sizeDelta.y / 2f, sizeDelta.x, sizeDelta.y); } }
    }
}
