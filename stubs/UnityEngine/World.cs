// Stands in for the Unity engine: the object registry and player loop (lifecycle messages, coroutines, destroy, clone).
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine.StandIn
{
    /// <summary>The player loop: what the Unity player does each frame.</summary>
    public static class PlayerLoop
    {
        /// <summary>
        /// One frame of the given length (unscaled seconds): posted actions, Time advanced (scaled by Time.timeScale),
        /// pending Starts, fixed steps of Time.fixedDeltaTime (FixedUpdate, then WaitForFixedUpdate coroutines),
        /// Update, the other coroutines, LateUpdate, OnGUI, then the deferred Destroys.
        /// </summary>
        public static void Tick(float seconds) { World.Tick(seconds); }

        /// <summary>A fresh world: every object destroyed (OnDisable/OnDestroy run, exceptions swallowed), time at 0, time scale 1, records cleared.</summary>
        public static void Reset() { World.Reset(); }

        /// <summary>Queues an action (from any thread) for the main thread; it runs at the start of the next frame.</summary>
        public static void Post(Action action) { World.Posted.Enqueue(action); }
    }

    internal static class World
    {
        private enum Phase { Fixed, Update }

        internal static readonly List<GameObject> GameObjects = new List<GameObject>();
        internal static readonly ConcurrentQueue<Action> Posted = new ConcurrentQueue<Action>();
        private static readonly List<MonoBehaviour> Scripts = new List<MonoBehaviour>();
        private static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        private static readonly List<MonoBehaviour> PendingStarts = new List<MonoBehaviour>();
        private static readonly List<KeyValuePair<Object, float>> PendingDestroys = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> Methods = new Dictionary<(Type, string, int), MethodInfo>();
        private static int _fixedSteps;
        internal static Thread MainThread = Thread.CurrentThread;

        /// <summary>Raised in each fixed step right after the FixedUpdate messages (physics callbacks hook here).</summary>
        internal static event Action AfterFixedUpdate;

        // Messages: instance methods, public or not, declared by the script's class or a base class of the game's (cached).

        internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
        {
            if (!Methods.TryGetValue((type, name, parameterCount), out MethodInfo found))
            {
                for (Type t = type; found == null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType)
                {
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameterCount && !m.IsGenericMethodDefinition);
                }
                Methods[(type, name, parameterCount)] = found;
            }
            return found;
        }

        /// <summary>Calls a script method as the engine does: an exception is logged, not thrown.</summary>
        internal static object Invoke(object target, MethodInfo method, params object[] args)
        {
            try
            {
                return method?.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        private static object Send(MonoBehaviour mb, string message) => Invoke(mb, FindMethod(mb.GetType(), message, 0));

        internal static bool SendTo(MonoBehaviour mb, string methodName, object value)
        {
            MethodInfo m = FindMethod(mb.GetType(), methodName, 1);
            Type parameter = m?.GetParameters()[0].ParameterType;
            if (m != null && (value == null ? !parameter.IsValueType : parameter.IsInstanceOfType(value)))
            {
                Invoke(mb, m, value);
                return true;
            }
            m = FindMethod(mb.GetType(), methodName, 0);
            Invoke(mb, m);
            return m != null;
        }

        // Lifecycle

        internal static void Register(Component component)
        {
            if (component is MonoBehaviour mb)
            {
                Scripts.Add(mb);
            }
        }

        /// <summary>Awake (once) then OnEnable of one component of an object active in the hierarchy; Start is queued.</summary>
        internal static void Activate(Component component)
        {
            if (!(component is MonoBehaviour mb) || mb._destroyed)
            {
                return;
            }
            if (!mb._awoken)
            {
                mb._awoken = true;
                Send(mb, "Awake");
            }
            if (mb._enabled && !mb._enableCalled && mb.gameObject.activeInHierarchy)
            {
                mb._enableCalled = true;
                Send(mb, "OnEnable");
                if (!mb._started && !mb._startPending)
                {
                    mb._startPending = true;
                    PendingStarts.Add(mb);
                }
            }
        }

        private static void Disable(MonoBehaviour mb)
        {
            if (mb._enableCalled)
            {
                mb._enableCalled = false;
                Send(mb, "OnDisable");
            }
        }

        internal static void OnActivityChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (now && !wasActive)
            {
                ActivateTree(go);
            }
            else if (!now && wasActive)
            {
                DeactivateTree(go);
            }
        }

        private static void ActivateTree(GameObject go)
        {
            foreach (Component c in go._components.ToArray().TakeWhile(c => go.activeInHierarchy))
            {
                Activate(c);
            }
            foreach (Transform child in go._transform._children.ToArray().Where(c => c.gameObject._activeSelf && go.activeInHierarchy))
            {
                ActivateTree(child.gameObject);
            }
        }

        private static void DeactivateTree(GameObject go)
        {
            foreach (MonoBehaviour mb in go._components.OfType<MonoBehaviour>().ToArray())
            {
                Disable(mb);
                StopCoroutines(mb, c => true);
            }
            foreach (Transform child in go._transform._children.ToArray().Where(c => c.gameObject._activeSelf))
            {
                DeactivateTree(child.gameObject);
            }
        }

        internal static void OnEnabledChanged(Behaviour behaviour)
        {
            if (behaviour is MonoBehaviour mb && !mb._destroyed && mb.gameObject.activeInHierarchy)
            {
                if (mb._enabled)
                {
                    Activate(mb);
                }
                else
                {
                    Disable(mb);
                }
            }
        }

        // Destroy

        internal static void ScheduleDestroy(Object obj, float delay) { PendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay)); }

        /// <summary>OnDisable (if active) and OnDestroy (if awoken) of every script in the sub-tree, then the objects are gone.</summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj._destroyed)
            {
                return;
            }
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                return;
            }
            GameObject go = obj as GameObject;
            List<GameObject> tree = go == null ? new List<GameObject>() : Collect(go, new List<GameObject>());
            MonoBehaviour[] scripts = go != null ? tree.SelectMany(g => g._components.OfType<MonoBehaviour>()).ToArray() : obj is MonoBehaviour one ? new[] { one } : new MonoBehaviour[0];
            if (go != null && go.activeInHierarchy)
            {
                DeactivateTree(go);
            }
            foreach (MonoBehaviour mb in scripts)
            {
                Disable(mb);
                StopCoroutines(mb, c => true);
                if (mb._awoken && !mb._destroyed)
                {
                    Send(mb, "OnDestroy");
                }
            }
            if (go != null)
            {
                go._transform._parent?._children.Remove(go._transform);
                go._transform._parent = null;
                GameObjects.RemoveAll(g => tree.Contains(g, ReferenceEqualityComparer.Instance));
                tree.ForEach(g => g._destroyed = true);
                tree.SelectMany(g => g._components).ToList().ForEach(Forget);
            }
            else if (obj is Component component)
            {
                component.gameObject._components.RemoveAll(x => ReferenceEquals(x, component));
                Forget(component);
            }
            obj._destroyed = true;
        }

        private static List<GameObject> Collect(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            go._transform._children.ForEach(child => Collect(child.gameObject, into));
            return into;
        }

        private static void Forget(Component c)
        {
            Scripts.RemoveAll(x => ReferenceEquals(x, c));
            PendingStarts.RemoveAll(x => ReferenceEquals(x, c));
            c._destroyed = true;
        }

        // Coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (owner._destroyed || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { _owner = owner, _routine = routine, _methodName = methodName };
            c._stack.Push(routine);
            Coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in Coroutines.Where(c => ReferenceEquals(c._owner, owner) && which(c)).ToArray())
            {
                c._done = true;
                Coroutines.Remove(c);
            }
        }

        // Runs the routine to its next yield: a nested IEnumerator (also a CustomYieldInstruction) runs inside it.
        private static void Advance(Coroutine c)
        {
            while (!c._done)
            {
                IEnumerator top = c._stack.Count > 0 ? c._stack.Peek() : null;
                bool moved = false;
                try
                {
                    moved = top != null && top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    top = null;
                }
                if (top == null)
                {
                    c._done = true;
                    Coroutines.Remove(c);
                }
                else if (!moved)
                {
                    c._stack.Pop();
                }
                else if (top.Current is IEnumerator nested)
                {
                    c._stack.Push(nested);
                }
                else
                {
                    c._wait = top.Current;
                    c._waitFrame = c._wait is WaitForFixedUpdate ? _fixedSteps : Time.frameCount;
                    c._waitUntil = c._wait is WaitForSeconds w ? Time.time + w._seconds : 0f;
                    return;
                }
            }
        }

        private static bool Ready(Coroutine c, Phase phase)
        {
            switch (c._wait)
            {
                case WaitForFixedUpdate _:
                    return phase == Phase.Fixed && _fixedSteps > c._waitFrame;
                case Coroutine other:
                    return phase == Phase.Update && other._done;
                case AsyncOperation operation:
                    return phase == Phase.Update && operation.isDone;
                default:
                    return phase == Phase.Update && Time.frameCount > c._waitFrame && Time.time >= c._waitUntil;
            }
        }

        private static void ResumeCoroutines(Phase phase)
        {
            foreach (Coroutine c in Coroutines.ToArray().Where(c => !c._done && Ready(c, phase)))
            {
                Advance(c);
            }
        }

        // The frame

        internal static void Tick(float seconds)
        {
            MainThread = Thread.CurrentThread;
            while (Posted.TryDequeue(out Action action))
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            Time.BeginFrame(seconds);
            RunStarts();
            for (int guard = 0; Time.deltaTime > 0f && Time._fixedTime + Time.fixedDeltaTime <= Time._time + 1e-6f && guard < 100000; guard++)
            {
                Time._fixedTime += Time.fixedDeltaTime;
                Time._inFixedStep = true;
                _fixedSteps++;
                RunMessage("FixedUpdate");
                AfterFixedUpdate?.Invoke();
                ResumeCoroutines(Phase.Fixed);
                Time._inFixedStep = false;
            }
            RunMessage("Update");
            ResumeCoroutines(Phase.Update);
            RunMessage("LateUpdate");
            // OnGUI is sent once per frame in this stub, whereas Unity calls it once for each GUI
            // event in a frame, which is usually at least a layout pass and a repaint pass, plus
            // one call for each input event.
            RunMessage("OnGUI");
            foreach (KeyValuePair<Object, float> pending in PendingDestroys.Where(p => p.Value <= Time.time).ToArray())
            {
                PendingDestroys.RemoveAll(p => ReferenceEquals(p.Key, pending.Key) && p.Value <= Time.time);
                DestroyNow(pending.Key);
            }
            Input.EndFrame();
        }

        // Start (an IEnumerator Start runs as a coroutine) of every enabled script not started yet, also of those enabled meanwhile.
        private static void RunStarts()
        {
            for (int round = 0; round < 100 && PendingStarts.Any(mb => mb.isActiveAndEnabled); round++)
            {
                foreach (MonoBehaviour mb in PendingStarts.Where(mb => mb.isActiveAndEnabled).ToArray())
                {
                    PendingStarts.RemoveAll(x => ReferenceEquals(x, mb));
                    mb._startPending = false;
                    if (!mb._started && mb.isActiveAndEnabled)
                    {
                        mb._started = true;
                        if (Send(mb, "Start") is IEnumerator routine)
                        {
                            StartCoroutine(mb, routine, "Start");
                        }
                    }
                }
            }
        }

        private static void RunMessage(string message)
        {
            foreach (MonoBehaviour mb in Scripts.ToArray().Where(mb => mb._started && mb.isActiveAndEnabled))
            {
                Send(mb, message);
            }
        }

        internal static void Reset()
        {
            MainThread = Thread.CurrentThread;
            for (int pass = 0; pass < 3 && GameObjects.Count > 0; pass++)
            {
                foreach (GameObject go in GameObjects.Where(g => g._transform._parent == null).ToArray())
                {
                    try
                    {
                        DestroyNow(go);
                    }
                    catch (Exception)
                    {
                        // a script failing while the world is torn down must not stop the reset
                    }
                }
            }
            GameObjects.SelectMany(g => g._components.Cast<Object>().Prepend(g)).ToList().ForEach(o => o._destroyed = true);
            GameObjects.Clear();
            Scripts.Clear();
            Coroutines.Clear();
            PendingStarts.Clear();
            PendingDestroys.Clear();
            Posted.Clear();
            _fixedSteps = 0;
            Time.ResetTime();
            SceneManager.ResetScenes();
            InputState.Reset();
            LayerMask.DefaultNames().CopyTo(LayerMask.Names, 0);
            Resources.ClearCache();
            Record.Clear();
            Device.Restore();
            Application.ClearLogListeners();
        }

        // Instantiate

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                Object copy = original.ShallowCopy();
                copy.name = original.name + "(Clone)";
                RemapFields(copy, map, 0);
                return copy;
            }
            var clones = new List<Component>();
            GameObject root = CloneTree(source, map, clones);
            root.name = source.name + "(Clone)";
            clones.ForEach(c => RemapFields(c, map, 0));
            Transform rt = root._transform, st = source._transform;
            if (parent == null || worldPositionStays)
            {
                rt.localPosition = st.position;
                rt.localRotation = st.rotation;
                rt.localScale = st.lossyScale;
            }
            if (parent != null)
            {
                rt._parent = parent;
                parent._children.Add(rt);
                if (worldPositionStays)
                {
                    rt.position = st.position;
                    rt.rotation = st.rotation;
                }
            }
            if (root.activeInHierarchy)
            {
                ActivateTree(root);
            }
            return (Object)map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<object, object> map, List<Component> clones)
        {
            var go = new GameObject(source);
            map[source] = go;
            foreach (Component c in source._components.Where(c => !c._destroyed))
            {
                var copy = (Component)c.ShallowCopy();
                copy._gameObject = go;
                if (copy is Transform t)
                {
                    t.ResetHierarchy();
                    go.AttachTransform(t);
                }
                else
                {
                    go._components.Add(copy);
                }
                if (copy is MonoBehaviour mb)
                {
                    mb._awoken = mb._enableCalled = mb._startPending = mb._started = false;
                }
                Register(copy);
                map[c] = copy;
                clones.Add(copy);
            }
            foreach (Transform child in source._transform._children)
            {
                Transform childCopy = CloneTree(child.gameObject, map, clones)._transform;
                childCopy._parent = go._transform;
                go._transform._children.Add(childCopy);
            }
            return go;
        }

        private static readonly MethodInfo MemberwiseCloneMethod = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
        private static readonly HashSet<Type> EngineBases = new HashSet<Type> { typeof(object), typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(ScriptableObject) };

        // Fields pointing inside the cloned hierarchy point to the clones; lists, arrays and [Serializable] objects are copied.
        private static void RemapFields(object target, Dictionary<object, object> map, int depth)
        {
            for (Type t = target.GetType(); !EngineBases.Contains(t); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(target), copy = CopyValue(value, map, depth);
                    if (!ReferenceEquals(value, copy))
                    {
                        f.SetValue(target, copy);
                    }
                }
            }
        }

        private static object CopyValue(object value, Dictionary<object, object> map, int depth)
        {
            Type t = value?.GetType();
            if (value is Object o)
            {
                return map.TryGetValue(o, out object mapped) ? mapped : o;
            }
            if (value == null || t.IsValueType || value is string || value is Delegate || depth > 8)
            {
                return value;
            }
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                }
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value)
                {
                    list.Add(CopyValue(item, map, depth + 1));
                }
                return list;
            }
            if (t.IsSerializable && !(t.Namespace ?? "").StartsWith("System"))
            {
                object copy = MemberwiseCloneMethod.Invoke(value, null);
                RemapFields(copy, map, depth + 1);
                return copy;
            }
            return value;
        }
    }
}
