// Stands in for the Unity engine: MonoBehaviour, coroutines and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        // Engine state of a script (the cloner resets it on copies).
        internal bool _awoken;
        internal bool _enableCalled;
        internal bool _startPending;
        internal bool _started;

        public static void print(object message) { Debug.Log(message); }

        /// <summary>Runs the routine's first step now, the rest in later frames (logs an error on an inactive object).</summary>
        public Coroutine StartCoroutine(IEnumerator routine) => World.StartCoroutine(this, routine, null);

        /// <summary>Starts the script's IEnumerator method of that name.</summary>
        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo method = World.FindMethod(GetType(), methodName, 0);
            if (method == null || !typeof(IEnumerator).IsAssignableFrom(method.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return World.Invoke(this, method) is IEnumerator routine ? World.StartCoroutine(this, routine, methodName) : null;
        }

        public void StopCoroutine(Coroutine routine) { World.StopCoroutines(this, c => c == routine); }

        public void StopCoroutine(IEnumerator routine) { World.StopCoroutines(this, c => c._routine == routine); }

        public void StopCoroutine(string methodName) { World.StopCoroutines(this, c => c._methodName == methodName); }

        public void StopAllCoroutines() { World.StopCoroutines(this, c => true); }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour _owner;
        internal IEnumerator _routine;
        internal string _methodName;
        internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        internal object _wait;
        internal int _waitFrame;
        internal float _waitUntil;
        internal bool _done;

        internal Coroutine() { }
    }

    /// <summary>Waits the seconds of scaled time.</summary>
    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float _seconds;

        public WaitForSeconds(float seconds) { _seconds = seconds; }
    }

    /// <summary>Waits for the next fixed step (none run while Time.timeScale is 0).</summary>
    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    /// <summary>A nested routine that waits while keepWaiting holds (checked once a frame).</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current => null;

        public bool MoveNext() => keepWaiting;

        public virtual void Reset() { }
    }

    /// <summary>Waits the seconds of unscaled time.</summary>
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float _waitTime;
        private float _waitUntil = -1f;

        public WaitForSecondsRealtime(float time) { _waitTime = time; }

        public override bool keepWaiting
        {
            get
            {
                if (_waitUntil < 0f)
                {
                    _waitUntil = Time.realtimeSinceStartup + _waitTime;
                }
                bool wait = Time.realtimeSinceStartup < _waitUntil;
                if (!wait)
                {
                    Reset();
                }
                return wait;
            }
        }

        public override void Reset() { _waitUntil = -1f; }
    }

    /// <summary>An operation a coroutine can wait for: it resumes once isDone.</summary>
    public class AsyncOperation : YieldInstruction
    {
        private volatile bool _isDone;

        public bool isDone => _isDone;

        /// <summary>Marks the operation finished, on the main thread (from another thread: at the start of the next frame).</summary>
        protected internal void SetDone()
        {
            if (System.Threading.Thread.CurrentThread != World.MainThread)
            {
                PlayerLoop.Post(SetDone);
            }
            else
            {
                _isDone = true;
            }
        }
    }
}
