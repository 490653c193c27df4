// Stands in for the Unity engine: GameObject, Component and Behaviour (components, activity, tags, lookup, messages).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal Transform _transform;
        internal bool _activeSelf = true;
        internal bool _dontDestroyOnLoad;
        internal bool _isAsset;
        private string _tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            AttachTransform(components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            World.GameObjects.Add(this);
            foreach (Type type in components)
            {
                AddComponent(type);
            }
        }

        // Used by Instantiate: an empty object whose parts are filled by the cloner.
        internal GameObject(GameObject source)
        {
            name = source.name;
            _activeSelf = source._activeSelf;
            _tag = source._tag;
            layer = source.layer;
            World.GameObjects.Add(this);
        }

        internal void AttachTransform(Transform t)
        {
            t._gameObject = this;
            _transform = t;
            _components.Insert(0, t);
        }

        public Transform transform => _transform;
        public GameObject gameObject => this;
        /// <summary>
        /// Any int is kept as the layer in this stub, unlike Unity, which accepts only layers 0 to
        /// 31 and gives an error otherwise.
        /// </summary>
        public int layer { get; set; }

        public string tag
        {
            get { return _tag; }
            // Any tag name is accepted in this stub, and null becomes "Untagged", unlike Unity,
            // which gives an error for a tag that is not defined.
            set { _tag = value ?? "Untagged"; }
        }

        /// <summary>
        /// The string is compared as given in this stub, unlike Unity, which also reports an error
        /// when the tag is not defined.
        /// </summary>
        public bool CompareTag(string tag) => _tag == tag;

        public bool activeSelf => _activeSelf;

        /// <summary>Active itself and all its parents (never for a destroyed object or a prefab asset).</summary>
        public bool activeInHierarchy => !_destroyed && _activeSelf && !_isAsset && (_transform._parent == null || _transform._parent.gameObject.activeInHierarchy);

        /// <summary>Activating runs Awake (first time) and OnEnable in the sub-tree; deactivating runs OnDisable and stops its coroutines.</summary>
        public void SetActive(bool value)
        {
            if (_activeSelf != value && !_destroyed)
            {
                bool was = activeInHierarchy;
                _activeSelf = value;
                World.OnActivityChanged(this, was);
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>Adds the component (after those its [RequireComponent] names); on an active object its Awake and OnEnable run at once.</summary>
        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                return componentType == typeof(RectTransform) && !(_transform is RectTransform) ? _transform.ToRectTransform() : _transform;
            }
            foreach (RequireComponent require in componentType.GetCustomAttributes<RequireComponent>(true))
            {
                if (GetComponent(require.m_Type0) == null)
                {
                    AddComponent(require.m_Type0);
                }
            }
            var component = (Component)Activator.CreateInstance(componentType, true);
            component._gameObject = this;
            _components.Add(component);
            World.Register(component);
            if (activeInHierarchy)
            {
                World.Activate(component);
            }
            return component;
        }

        /// <summary>The first component of the type (a class, a base class or an interface), or null.</summary>
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => _components.FirstOrDefault(c => !c._destroyed && type.IsInstanceOfType(c));
        public T[] GetComponents<T>() => _components.Where(c => !c._destroyed).OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => _transform.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => _transform.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => _transform.GetComponentInParent<T>();

        /// <summary>Calls the method of that name (taking the value, or nothing) on every script of the object.</summary>
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            foreach (MonoBehaviour behaviour in _components.OfType<MonoBehaviour>().ToArray())
            {
                received |= !behaviour._destroyed && World.SendTo(behaviour, methodName, value);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        /// <summary>The first active object with the tag, or null.</summary>
        public static GameObject FindGameObjectWithTag(string tag) => World.GameObjects.FirstOrDefault(g => g.activeInHierarchy && g._tag == tag);
    }

    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }

    public class Component : Object
    {
        internal GameObject _gameObject;

        public GameObject gameObject => _gameObject;
        public Transform transform => _gameObject?._transform;

        internal override string GetName() => _gameObject != null ? _gameObject.name : base.GetName();

        internal override void SetName(string value)
        {
            if (_gameObject != null)
            {
                _gameObject.name = value;
            }
            else
            {
                base.SetName(value);
            }
        }

        public string tag
        {
            get { return _gameObject.tag; }
            set { _gameObject.tag = value; }
        }

        public bool CompareTag(string tag) => _gameObject.CompareTag(tag);

        public T GetComponent<T>() => _gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => _gameObject.GetComponent(type);
        public T[] GetComponents<T>() => _gameObject.GetComponents<T>();

        /// <summary>Self first, then the children depth first; inactive objects only when asked.</summary>
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Walk(transform, includeInactive).SelectMany(t => t.gameObject.GetComponents<T>()).ToArray();

        /// <summary>Self first, then the parents (active objects only).</summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.activeInHierarchy ? t.gameObject.GetComponent<T>() : default;
                if (found != null)
                {
                    return found;
                }
            }
            return default;
        }

        private static IEnumerable<Transform> Walk(Transform t, bool includeInactive)
        {
            return !includeInactive && !t.gameObject.activeInHierarchy
                ? Enumerable.Empty<Transform>()
                : new[] { t }.Concat(t._children.ToArray().SelectMany(c => Walk(c, includeInactive)));
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { _gameObject.SendMessage(methodName, value, options); }
    }

    public class Behaviour : Component
    {
        internal bool _enabled = true;

        /// <summary>Enabling runs OnEnable (and Start before the next Update); disabling runs OnDisable.</summary>
        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled != value)
                {
                    _enabled = value;
                    World.OnEnabledChanged(this);
                }
            }
        }

        public bool isActiveAndEnabled => _enabled && !_destroyed && _gameObject != null && _gameObject.activeInHierarchy;
    }
}
