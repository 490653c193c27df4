// Stands in for the Unity engine: Transform and RectTransform (hierarchy and local/world placement).
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform _parent;
        internal List<Transform> _children = new List<Transform>();
        private Vector3 _localPosition;
        private Quaternion _localRotation = Quaternion.identity;
        private Vector3 _localScale = Vector3.one;

        internal Transform() { }

        public Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; } }
        public Quaternion localRotation { get { return _localRotation; } set { _localRotation = value; } }
        public Vector3 localScale { get { return _localScale; } set { _localScale = value; } }

        public Vector3 position
        {
            get { return _parent == null ? _localPosition : _parent.TransformPoint(_localPosition); }
            set { _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return _parent == null ? _localRotation : _parent.rotation * _localRotation; }
            set { _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 lossyScale => _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale);
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 local = _localPosition + _localRotation * Vector3.Scale(_localScale, p);
            return _parent == null ? local : _parent.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = Quaternion.Inverse(_localRotation) * ((_parent == null ? p : _parent.InverseTransformPoint(p)) - _localPosition);
            return Vector3.Scale(v, Inverse(_localScale));
        }

        private static Vector3 Inverse(Vector3 s) => new Vector3(s.x == 0f ? 0f : 1f / s.x, s.y == 0f ? 0f : 1f / s.y, s.z == 0f ? 0f : 1f / s.z);

        // Hierarchy

        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value, true); }
        }

        public Transform root => _parent == null ? this : _parent.root;
        public int childCount => _children.Count;

        public Transform GetChild(int index) => _children[index];

        public void SetParent(Transform p) { SetParent(p, true); }

        /// <summary>Moves under a new parent (keeping the world placement when asked); activity changes run OnEnable/OnDisable.</summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == _parent || _destroyed)
            {
                return;
            }
            if (p != null && p.IsChildOf(this))
            {
                Debug.LogError("SetParent: a transform cannot be parented to its own child");
                return;
            }
            bool was = gameObject.activeInHierarchy;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            _parent?._children.Remove(this);
            _parent = p;
            p?._children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                _localScale = p == null ? scale : Vector3.Scale(scale, Inverse(p.lossyScale));
            }
            World.OnActivityChanged(gameObject, was);
        }

        /// <summary>The child by name, or by a path of names separated by '/'.</summary>
        public Transform Find(string n)
        {
            Transform current = this;
            foreach (string part in n.Split('/'))
            {
                current = current._children.FirstOrDefault(c => c.name == part);
                if (current == null)
                {
                    return null;
                }
            }
            return current;
        }

        public bool IsChildOf(Transform p)
        {
            for (Transform t = this; t != null; t = t._parent)
            {
                if (t == p)
                {
                    return true;
                }
            }
            return false;
        }

        public void SetAsLastSibling()
        {
            if (_parent != null)
            {
                _parent._children.Remove(this);
                _parent._children.Add(this);
            }
        }

        /// <summary>The children (a copy, so the loop may destroy or move them).</summary>
        public IEnumerator GetEnumerator() => _children.ToArray().GetEnumerator();

        // Replaces this transform by a RectTransform (AddComponent<RectTransform>), keeping the hierarchy.
        internal RectTransform ToRectTransform()
        {
            var rect = new RectTransform { _parent = _parent, _children = _children, _localPosition = _localPosition, _localRotation = _localRotation, _localScale = _localScale };
            if (_parent != null)
            {
                _parent._children[_parent._children.IndexOf(this)] = rect;
            }
            _children.ForEach(c => c._parent = rect);
            GameObject go = gameObject;
            go._components.Remove(this);
            go.AttachTransform(rect);
            _destroyed = true;
            return rect;
        }

        // Used by the cloner: the copy gets a fresh hierarchy.
        internal void ResetHierarchy()
        {
            _parent = null;
            _children = new List<Transform>();
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta;

        internal RectTransform() { }

        /// <summary>
        /// This stub has no anchors, so anchoredPosition is just the x and y of localPosition. In
        /// Unity the two match only when the anchor reference point lies at the parent's pivot.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        /// <summary>
        /// The rect is built from sizeDelta and pivot alone. In Unity, anchors that are spread
        /// apart add a share of the parent's size to the rect.
        /// </summary>
        public Rect rect => new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y);
    }
}
