/*
 * A singleton that downloads the banner config once at Start and hands out random banners from it.
 * Consumers must cope with null until the download finishes and parses.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GALMEZA.Patterns;
using GALMEZA.Portable.Singletons;

namespace GALMEZA.Portable.CrossPromo
{
    public class BannerManager : GALMEZA.Patterns.SingletonMono<BannerManager>
    {
        public string MarketPrefix { get { return "https://play.google.com/store/apps/details?id="; } }
        public const string DirectorySeparatorChar = "/";
        /// <summary>
        /// Server root, then /Android/, then the bundle id, then a trailing slash, so file names
        /// can be appended directly.
        /// </summary>
        public static string FINAL_BANNER_PATH { get { return ServerManager.ActiveServer + @"/Android/" + "com.samplegames.survival.clans" + DirectorySeparatorChar; } }

        BannerConfig _bannerConfig;
        /// <summary>
        /// Start runs as a coroutine, so the request continues across frames. _bannerConfig stays
        /// null until the success callback parses the data.
        /// </summary>
        IEnumerator Start()
        {
            yield return Base.WWWLoad(FINAL_BANNER_PATH + "BannerConfig.txt", null,error =>
            {
                Debug.LogError("[BulanceLoader] -> LoadingConfigError: " + error);
                // A load error resets the config, so GetBanner returns null afterwards.
                _bannerConfig = null;
            }, data =>
            {
                // Empty data leaves any earlier config in place.
                if (string.IsNullOrEmpty(data))
                {
                    Debug.LogError("[BundlesLoader] -> Data Lost!");
                    return;
                }

                try
                {
                    _bannerConfig = JsonUtility.FromJson<BannerConfig>(data);
                }
                catch
                {
                    // Malformed JSON also ends with no config rather than a partly filled one.
                    _bannerConfig = null;
                    Debug.LogError("[BundlesLoader] -> Data damaged! \n" + data);
                }
            });
        }

        public BannerConfig.Banner GetBanner()
        {
            if (_bannerConfig == null) return null;
            // Picks uniformly through the array overload; a null or empty Banners array gives
            // null.
            return _bannerConfig.Banners.PeekRandom();
        }
    }
}
