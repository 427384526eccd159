/*
 * Base class for ad backends, exposed as one auto-created singleton so callers use
 * AdvertisementManager.Instance. It also holds a global ads-disabled flag. The flag is read lazily
 * from SafePlayerPrefs on first access, cached in static fields and written back on every set. The
 * Unity Ads subclass checks it before initializing or showing ads.
 */
using GALMEZA.Portable.Singletons;
using UnityEngine;

namespace GALMEZA.Plugins.Advertise.Common
{
    public abstract class AdvertisementManager : AutoSingletonMonoBehaviour<AdvertisementManager>
    {
        public const string IS_ADS_DISABLED_KEY = "IS_ADS_DISABLED_KEY";

        private static bool _isAdsDisabledInited = false;

        private static bool _isAdsDisabled = false;

        public static event System.Action<bool> OnAdsDisableChange = (bool state) => { };

        public static bool IsAdsDisabled
        {
            get
            {
                if (!_isAdsDisabledInited)
                {
                    _isAdsDisabled = SafePlayerPrefs.GetInt(IS_ADS_DISABLED_KEY, 0) > 0;
                    _isAdsDisabledInited = true;
                }

                return _isAdsDisabled;
            }
            set
            {
                // Listeners fire only when the value changes, but the value is saved on every set.
                if (value != _isAdsDisabled)
                {
                    OnAdsDisableChange.Invoke(value);
                }

                SafePlayerPrefs.SetInt(IS_ADS_DISABLED_KEY, value ? 1 : 0);
                _isAdsDisabled = value;
            }
        }

        internal abstract void Initialize();

        public abstract void RequestAdvertise(AdvertiseTypes type);

        public abstract void SetRewardCallback(System.Action onSucceed);
    }
}
