/*
 * Plays one clip picked at random from Clips on the given AudioSource, with volume and pitch each
 * drawn from its configured range.
 */
using UnityEngine;

namespace GALMEZA.Reusable.Scriptable
{
    [CreateAssetMenu(menuName = "Audio Events/Simple")]
    public class SimpleAudioEvent : AudioEvent
    {
        public AudioClip[] Clips;

        [MinMaxRange(0, 1)]
        public RangedFloat Volume = new RangedFloat(0.9f, 1.0f);
        
        [MinMaxRange(0, 2)] 
        public RangedFloat Pitch = new RangedFloat(0.9f, 1.1f);

        public override void Play(AudioSource source)
        {
            // An empty Clips array returns early without changing the source.
            if (Clips.Length == 0)
            {
                return;
            }
            // The integer Random.Range excludes its upper bound, so each index from 0 to Length-1
            // can be picked.
            var clip = Clips[Random.Range(0, Clips.Length)];
            source.clip = clip;
            source.volume = Volume.RandomValue;
            source.pitch =  Pitch.RandomValue;
            source.Play();
        }
    }
}
