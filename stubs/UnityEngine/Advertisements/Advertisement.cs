// Stand-in for Unity Ads (UnityEngine.Advertisements): an ad shows and finishes at once.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static void Initialize(string gameId)
        {
            // Only logs; Unity Ads would start its SDK for this game id here.
            Debug.Log("[Advertisement] Initialize " + gameId);
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            Debug.Log("[Advertisement] Show " + placementId);
            showOptions?.resultCallback?.Invoke(ShowResult.Finished);
        }
    }
}
