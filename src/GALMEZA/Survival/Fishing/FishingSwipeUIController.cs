/*
 * Swipe panel that shows progress as an image fill; SetFill does nothing when no image is
 * assigned.
 */
using GALMEZA.Portable.UI;
using UnityEngine;
using UnityEngine.UI;

namespace GALMEZA.Survival.Fishing
{
    public class FishingSwipeUIController : UIController
    {
        [SerializeField]
        private Image _fillProgress;

        public void SetFill(float percents)
        {
            if (_fillProgress)
                _fillProgress.fillAmount = percents;
        }
    }
}
