/*
 * Requests a rewarded video whenever a scene whose name is in _adsLevels finishes loading. It
 * subscribes to SceneManager.sceneLoaded while enabled and unsubscribes when disabled.
 */
using System.Linq;
using GALMEZA.Plugins.Advertise.Common;
using GALMEZA.Portable.Singletons;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace GALMEZA.Plugins.Advertise.Appodeal
{
    public class AdvertiseSceneLoadListener : MonoBehaviour
    {
        
        #region Fields & Properties
        
        /// <summary>
        /// Contains matches exact, case-sensitive names. The only entry is "NONE", so only a scene
        /// with that name triggers an ad.
        /// </summary>
        private string[] _adsLevels = new []{"NONE"};

        #endregion
        
        #region MonoBehaviour

        private void OnEnable()
        {
            SceneManager.sceneLoaded += SceneLoaded;
        }

        private void OnDisable()
        {
            // Unsubscribing keeps the static event from calling into a disabled or destroyed
            // listener.
            SceneManager.sceneLoaded -= SceneLoaded;
        }

        #endregion
        
        #region Methods
        
        private void SceneLoaded(Scene scene, LoadSceneMode mode)
        {
            if (_adsLevels.Contains(scene.name))
            {
                Debug.Log("[AppodealAdvertiseManager] -> Show Ads On Scene Load");
                
                AdvertisementManager.Instance.RequestAdvertise(AdvertiseTypes.REWARDED_VIDEO);
            }
        }

        #endregion
    }
}
