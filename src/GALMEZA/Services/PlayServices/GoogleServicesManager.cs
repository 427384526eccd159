using System;
using GALMEZA.Portable.Singletons;
using UnityEngine;

namespace GALMEZA.Services.PlayServices
{
    /// <summary>
    /// Google Play sign-in for the game: Connect asks the Play connection to sign in, and OnConnect
    /// passes on every connection result, whoever asked for it.
    /// </summary>
    public class GoogleServicesManager : AutoSingletonMonoBehaviour<GoogleServicesManager>
    {
        public static event Action<bool> OnConnect;

        public override bool DontDestroy => true;

        /// <summary>
        /// Runs when the class is first used (a listener subscribing to OnConnect), so results are
        /// passed on even while no manager object exists.
        /// </summary>
        static GoogleServicesManager()
        {
            GooglePlayConnection.ActionConnectionResultReceived += ListenConnectionResult;
        }

        private static void ListenConnectionResult(GooglePlayConnectionResult result)
        {
            Debug.Log("[GoogleServicesManager] Connection result: " + result.IsSuccess);
            OnConnect?.Invoke(result.IsSuccess);
        }

        public void Connect()
        {
            Debug.Log("[GoogleServicesManager] Connect");
            GooglePlayConnection.Instance.Connect();
        }

        public void LoadAvalibleAccs()
        {
            Debug.Log("[GoogleServicesManager] Available account: " + GooglePlayManager.Instance.currentAccount);
        }
    }
}
