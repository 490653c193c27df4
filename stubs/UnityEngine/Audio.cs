// Stands in for the Unity engine: AudioSource and AudioClip (playback is tracked in time, no sound is made).
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        private int _samples, _frequency = 44100;

        /// <summary>Seconds of sound: samples over frequency.</summary>
        public float length { get { return (float)_samples / _frequency; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, _samples = lengthSamples, _frequency = frequency };
        }
    }

    public sealed class AudioSource : Behaviour
    {
        private bool _playing;
        private float _startedAt;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool mute { get; set; }

        /// <summary>Stand-in record: every clip PlayOneShot played, in order (Unity keeps no such list).</summary>
        public List<AudioClip> playedOneShots { get; } = new List<AudioClip>();

        /// <summary>True from Play until Stop or, unless looping, until the clip's length has passed in real time.</summary>
        public bool isPlaying
        {
            get { return _playing && clip != null && (loop || Time.realtimeSinceStartup - _startedAt < clip.length); }
        }

        public void Play()
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            _playing = clip != null;
            _startedAt = Time.realtimeSinceStartup;
        }

        public void Stop() { _playing = false; }

        public void PlayOneShot(AudioClip clip)
        {
            if (clip == null)
            {
                Debug.LogError("PlayOneShot was called with a null AudioClip.");
            }
            else if (isActiveAndEnabled)
            {
                playedOneShots.Add(clip);
            }
        }
    }
}
