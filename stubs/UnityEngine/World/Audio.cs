// Stand-in for UnityEngine's AudioSource and AudioClip: a source keeps its clip, volume, pitch and playing state; nothing is heard.
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        [NonSerialized]
        private bool _playing;

        public AudioClip clip { get; set; }

        public float volume { get; set; } = 1f;

        public float pitch { get; set; } = 1f;

        /// <summary>True from Play until Pause or Stop: blank clips have no length to end.</summary>
        public bool isPlaying
        {
            get { return _playing && isActiveAndEnabled; }
        }

        public void Play()
        {
            _playing = true;
        }

        public void Pause()
        {
            _playing = false;
        }

        public void Stop()
        {
            _playing = false;
        }

        public void PlayOneShot(AudioClip clip)
        {
        }
    }
}
