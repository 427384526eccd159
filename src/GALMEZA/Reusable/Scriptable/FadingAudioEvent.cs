/*
 * Adds volume fading to the random-clip audio event. Fade runs a coroutine on a caller-supplied
 * MonoBehaviour that eases a source's volume toward a target. The asset remembers the running
 * coroutine and its host, so starting a new fade first stops the one it started last.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

namespace GALMEZA.Reusable.Scriptable
{
    [CreateAssetMenu(menuName = "Audio Events/Fading")]
    public class FadingAudioEvent : SimpleAudioEvent
    {
        public float FadeSpeed = 1.0f;

        private IEnumerator _audioFade;
        private MonoBehaviour _lastHanler;
        
        public  IEnumerator AudioFade(AudioSource CurrentSource, float targetVolume) {
            // The loop ends within 0.05 of the target or once the source is destroyed. Each frame
            // closes a FadeSpeed*deltaTime share of the remaining gap, so at FadeSpeed 1 with 0.02
            // s frames it moves 2% per frame and slows near the target.
            while (CurrentSource != null && System.Math.Abs(CurrentSource.volume - targetVolume) > .05f) {
                CurrentSource.volume = Mathf.Lerp(CurrentSource.volume, targetVolume, Time.deltaTime * FadeSpeed);
                yield return null;
            }
        }
        
        public void Fade(float targetVolume, AudioSource source, MonoBehaviour handler)
        {
            if (_lastHanler != null)
            {
                if (_audioFade != null)
                {
                    _lastHanler.StopCoroutine(_audioFade);
                }
            }

            _lastHanler = handler;
            
            _audioFade = AudioFade(source, targetVolume);
            
            _lastHanler.StartCoroutine(_audioFade);
        }
    }
}
