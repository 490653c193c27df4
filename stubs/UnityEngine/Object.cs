// Stands in for the Unity engine: UnityEngine.Object, the base of every engine object (identity, destroy, instantiate).
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Object
    {
        private static int _nextId;
        internal int _id = ++_nextId;
        internal bool _destroyed;
        private string _name = "";

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName() => _name;
        internal virtual void SetName(string value) { _name = value; }

        private static bool IsNull(Object o) => ReferenceEquals(o, null) || o._destroyed;

        /// <summary>A destroyed object equals null, as in Unity.</summary>
        public static bool operator ==(Object x, Object y) => IsNull(x) || IsNull(y) ? IsNull(x) && IsNull(y) : ReferenceEquals(x, y);
        public static bool operator !=(Object x, Object y) => !(x == y);
        public static implicit operator bool(Object exists) => !IsNull(exists);

        public override bool Equals(object other) => other is Object o ? this == o : other == null && _destroyed;
        public override int GetHashCode() => _id;
        public override string ToString() => _destroyed ? "null" : name + " (" + GetType().FullName + ")";

        internal Object ShallowCopy()
        {
            var copy = (Object)MemberwiseClone();
            copy._id = ++_nextId;
            copy._destroyed = false;
            return copy;
        }

        /// <summary>Destroys the object at the end of the frame (after the delay in scaled seconds).</summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            if (!IsNull(obj))
            {
                World.ScheduleDestroy(obj, t);
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            if (!IsNull(obj))
            {
                World.DestroyNow(obj);
            }
        }

        /// <summary>Marks the root to survive scene loads (the stand-in's LoadScene destroys nothing anyway).</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
            {
                go.transform.root.gameObject._dontDestroyOnLoad = true;
            }
        }

        /// <summary>Clones a GameObject (or a component's GameObject) with its children and components.</summary>
        public static T Instantiate<T>(T original) where T : Object => (T)World.Clone(original, null, false);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)World.Clone(original, parent, false);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)World.Clone(original, parent, worldPositionStays);

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        /// <summary>Objects of the type on objects active in the scene.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return World.GameObjects.ToArray().Where(go => go.activeInHierarchy)
                .SelectMany(go => go._components.Cast<Object>().Prepend(go)).OfType<T>().ToArray();
        }
    }
}
