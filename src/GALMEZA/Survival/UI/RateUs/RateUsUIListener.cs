/*
 * Forwards Show to the RateUsManager instance, which applies its own tutorial, state and cooldown
 * checks.
 */
using UnityEngine;

namespace GALMEZA.Survival.UI.RateUs
{
    public class RateUsUIListener : MonoBehaviour
    {
        #region Public Methods

        public void Show()
        {
            RateUsManager.Instance.Show();
        }
        
        #endregion
    }
}
