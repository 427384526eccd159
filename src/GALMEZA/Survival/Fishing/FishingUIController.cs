/*
 * Parent fishing panel holding the pull and swipe panels, a skip button and a title; SetTitle
 * returns the controller so calls can be chained.
 */
using GALMEZA.Portable.UI;
using UnityEngine;
using UnityEngine.UI;

namespace GALMEZA.Survival.Fishing
{
    public class FishingUIController : UIControllerParent
    {
        [Header("Pull"), SerializeField]
        private UIController _panelPull;

        [Header("Swipe"), SerializeField]
        private UIController _panelSwipe;

        [Header("Skip button:"), SerializeField]
        private GameObject _breakButton;

        public Text Title;

        public FishingUIController SetTitle(string str)
        {
            if (Title)
                Title.text = str;
            return this;
        }

        /// <summary>
        /// Cancelling breaks the session without EndFishing, so no fish is granted.
        /// </summary>
        public void Cancel()
        {
            FishingSystem.Instance.Break();
        }
    }
}
