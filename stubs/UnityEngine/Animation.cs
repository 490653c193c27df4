// Stands in for the Unity engine: Animator (keeps the state played), AnimationClip, AnimatorClipInfo.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        /// <summary>Seconds; 1 unless set (a stand-in setter: Unity reads it from the clip's keys).</summary>
        public float length { get; set; } = 1f;
    }

    public struct AnimatorClipInfo
    {
        internal AnimatorClipInfo(AnimationClip clip) { this.clip = clip; }

        public AnimationClip clip { get; }
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, AnimationClip> _clips = new Dictionary<string, AnimationClip>();
        private string _state;

        /// <summary>Enters the state at once; the next frames play its clip.</summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { _state = stateName; }

        /// <summary>The current state's clip (one per state name, 1 s long unless its length is set).</summary>
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            if (_state == null)
            {
                return new AnimatorClipInfo[0];
            }
            if (!_clips.TryGetValue(_state, out AnimationClip clip))
            {
                _clips[_state] = clip = new AnimationClip { name = _state };
            }
            return new[] { new AnimatorClipInfo(clip) };
        }
    }
}
