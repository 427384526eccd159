/*
 * Requests an interstitial ad when the app resumes after a long pause. Start sets a five-minute
 * cooldown. OnApplicationPause records when the app was paused. On resume it checks that the pause
 * began after the cooldown ended and lasted more than INACTIVE_SHOW_TIME seconds. It then pushes
 * the cooldown five minutes ahead and starts a coroutine that waits three seconds before asking
 * the shared AdvertisementManager for the ad.
 */
using System;
using System.Collections;
using GALMEZA.Plugins.Advertise.Common;
using GALMEZA.Portable.Singletons;
using UnityEngine;

namespace GALMEZA.Plugins.Advertise.Appodeal
{
    public class AdvertisePauseListener : MonoBehaviour
    {
        
        private const int INACTIVE_SHOW_TIME = 70;
        
        #region Fields & Properties

        private DateTime _pauseDateTime;

        private DateTime _showNextTime;
        
        private IEnumerator _delayIEnumerator;
        
        private YieldInstruction _delay = new WaitForSeconds(3f);
        
        #endregion

        #region MonoBehaviour

        private void Start()
        {
            _showNextTime = DateTime.Now.AddMinutes(5);
        }

        private void OnApplicationPause(bool state)
        {
            if (state)
            {
                _pauseDateTime = DateTime.Now;
            }
            else
            {
                // Also blocks a resume with no recorded pause. For example, if the app started at
                // 10:00 and paused at 10:03, that is before 10:05, so nothing shows.
                if (_pauseDateTime == default(DateTime) || DateTime.Compare(_pauseDateTime, _showNextTime) < 0)
                {
                    Debug.Log("[AppodealAdvertiseManager] -> Pause Ads NEXT_TIME Block.");
                    return; 
                }
                
                if ((DateTime.Now - _pauseDateTime).TotalSeconds > INACTIVE_SHOW_TIME)
                {
                    // Stops any pending delay so two quick resumes cannot request two ads.
                    if (_delayIEnumerator != null)
                        StopCoroutine(_delayIEnumerator);
                    
                    _showNextTime = DateTime.Now.AddMinutes(5);
                    _delayIEnumerator = Delay(_delay, RequestPauseAds);
                    StartCoroutine(_delayIEnumerator);
                }
            }
        }

        #endregion
        
        #region Methods
        
        private void RequestPauseAds()
        {
            AdvertisementManager.
                Instance.
                RequestAdvertise(AdvertiseTypes.INTERSTITIAL);
        }
        
        private static IEnumerator Delay(YieldInstruction delay, Action action)
        {
            yield return delay;
            action.Invoke();
        }
        
        #endregion
    }
}
