/*
 * Button handlers for the rating window: each stores the player's answer through RateUsManager and
 * unloads the window. Yes also opens the app's store rating page, and Later restarts the cooldown.
 */
using UnityEngine;

namespace GALMEZA.Survival.UI.RateUs
{
    public sealed class RateUsUIController : MonoBehaviour
    {
        #region Properties

        /// <summary>
        /// Built from the running app's identifier, so it follows the package it is built into.
        /// </summary>
        public string APP_URL => $"https://play.google.com/store/apps/details?id={Application.identifier}";

        #endregion
        
        void RedirectToStore()
        {
            Debug.Log("APP_URL: " + APP_URL);
            AndroidNativeUtility.OpenAppRatingPage(APP_URL);
        }

        #region Public Methods
        
        public void Btn_Yes()
        {
            RateUsManager.Instance.SetState(RateUsState.Yes);
            RedirectToStore();
            RateUsManager.Instance.Hide();
        }
        
        public void Btn_No()
        {
            RateUsManager.Instance.SetState(RateUsState.No);
            RateUsManager.Instance.Hide();
        }

        public void Btn_Later()
        {
            RateUsManager.Instance.SetState(RateUsState.Later);
            RateUsManager.Instance.AddTimer();
            RateUsManager.Instance.Hide();
        }

        #endregion
    }
}
