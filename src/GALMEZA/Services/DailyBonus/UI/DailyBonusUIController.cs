/*
 * Fills the daily bonus popup from the static DailyBonusData. It does this once on enable and
 * again whenever the data's show state changes. It also lets the player claim the current day's
 * reward or unload the popup scene. Each refresh hides the close button and sends an analytics
 * event with the current day, and claiming advances the data before paying out.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using GALMEZA.Services.Analytics;

namespace GALMEZA.Services.DailyBonus.UI
{
    public class DailyBonusUIController : MonoBehaviour
    {
        [SerializeField]
        private GameObject _buttonTake;

        [SerializeField]
        private GameObject _buttonClose;

        [SerializeField]
        private DailyBonusContentView[] _views;

        private const string localizationBaseKey = "Day ";

        private void OnEnable()
        {
            SetViews();
            DailyBonusData.OnShowStateChanged += SetViews;
        }

        private void OnDisable()
        {
            DailyBonusData.OnShowStateChanged -= SetViews;
        }

        private void SetViews()
        {
            _buttonClose.SetActive(false);
            AnalyticsService.SendEvent("DailyBonus", "Day", DailyBonusData.CurrentDay.ToString());

            for (int i = 0; i < _views.Length; i++)
            {
                // Views are numbered from one, so view 0 gets the key "Day 1" and the balance for
                // day 1. SetState gets true while the index is below WeekDay, so WeekDay 3 passes
                // true to views 0, 1 and 2.
                _views[i].SetTitle(localizationBaseKey + (i + 1))
                    .SetBalance(DailyBonusData.GetBalance(i + 1))
                    .SetState(i < DailyBonusData.WeekDay);
            }
        }

        public void Btn_close()
        {
            SceneManager.UnloadSceneAsync("DailyBonus");
        }

        public void Btn_recieve()
        {
            // NextDay runs before the payout, so the balance read below is for WeekDay after it
            // has advanced.
            DailyBonusData.NextDay(1);
            _buttonTake.SetActive(false);
            _buttonClose.SetActive(true);
            GALMEZA.Survival.Shop.ShopManager.Activate(DailyBonusData.GetBalance(DailyBonusData.WeekDay));
        }
    }
}
