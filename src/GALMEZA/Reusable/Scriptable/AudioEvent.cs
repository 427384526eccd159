/*
 * Base asset for a sound cue that each subclass plays on a given AudioSource.
 */
using UnityEngine;

namespace GALMEZA.Reusable.Scriptable
{
    public abstract class AudioEvent : ScriptableObject
    {
        public abstract void Play(AudioSource source);
    }
}
