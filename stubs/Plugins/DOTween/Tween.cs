// Stands in for DOTween (Demigiant): the tween base, its callbacks and the runner that advances tweens with the player loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public delegate void TweenCallback<in T>(T value);

    /// <summary>
    /// A running tween: it starts on its first update, advances with scaled time and calls its
    /// completion callback once it reaches the end.
    /// </summary>
    public abstract class Tween
    {
        internal TweenCallback onComplete;
        private readonly float _duration;
        private float _elapsed;
        private bool _started;

        internal bool IsActive { get; private set; } = true;

        protected Tween(float duration)
        {
            _duration = duration;
            TweenRunner.Add(this);
        }

        protected abstract void OnStart();

        protected abstract void Apply(float progress);

        internal void Advance(float deltaTime)
        {
            _elapsed += deltaTime;
            Goto(_duration > 0f ? Mathf.Clamp01(_elapsed / _duration) : 1f);
        }

        internal void Stop(bool complete)
        {
            if (!IsActive)
            {
                return;
            }
            if (complete)
            {
                Goto(1f);
            }
            IsActive = false;
        }

        private void Goto(float progress)
        {
            if (!_started)
            {
                _started = true;
                OnStart();
            }
            Apply(progress);
            if (progress >= 1f)
            {
                IsActive = false;
                onComplete?.Invoke();
            }
        }
    }

    /// <summary>
    /// Tweens one float from a start value (read when the tween starts) to an end value, linearly.
    /// </summary>
    public class Tweener : Tween
    {
        private readonly Func<float> _getStart;
        private readonly float _to;
        private readonly Action<float> _setter;
        private float _from;

        internal Tweener(Func<float> getStart, float to, float duration, Action<float> setter) : base(duration)
        {
            _getStart = getStart;
            _to = to;
            _setter = setter;
        }

        protected override void OnStart()
        {
            _from = _getStart();
        }

        protected override void Apply(float progress)
        {
            _setter(_from + (_to - _from) * progress);
        }
    }

    /// <summary>
    /// Hidden object that advances every live tween once per frame.
    /// </summary>
    public class TweenRunner : MonoBehaviour
    {
        private static TweenRunner _instance;
        private readonly List<Tween> _tweens = new List<Tween>();

        internal static void Add(Tween tween)
        {
            if (_instance == null)
            {
                _instance = new GameObject("[DOTween]").AddComponent<TweenRunner>();
                DontDestroyOnLoad(_instance.gameObject);
            }
            _instance._tweens.Add(tween);
        }

        private void Update()
        {
            // A snapshot, since callbacks may start or kill tweens.
            foreach (var tween in _tweens.ToArray())
            {
                if (tween.IsActive)
                {
                    tween.Advance(Time.deltaTime);
                }
            }
            _tweens.RemoveAll(t => !t.IsActive);
        }
    }
}
