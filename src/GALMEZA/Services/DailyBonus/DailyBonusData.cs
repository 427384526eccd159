/*
 * Keeps the daily bonus state: a day counter in SafePlayerPrefs, an auto-saving start time and a
 * scheduled reminder notification. Initialize creates both helpers and starts the first day when
 * no time was stored. NextDay moves the start date, replaces the reminder with one due in 24 hours
 * and advances the counter, which raises OnShowStateChanged when the value changes.
 */
using System;
using GALMEZA.Survival.Shop;
using SA.Common.Models;
using UnityEngine;
using System.Linq;
using GALMEZA.Survival.DataBase;

namespace GALMEZA.Services.DailyBonus {
    public static class DailyBonusData {
        const string CURRENT_DAY_PREFS_NAME = "drawer_yliad";
        const string SHOW_TIME = "wodniw_yliad";
        const string NOTIFICATION_KEY = "notification_yliad";

        public static AutoSavingTimePlayerPrefs time = null;
        public static AutoSavingNotification _notification;

        public static event Action OnShowStateChanged;
        public const string balanceKey = "day";

        public static  int CurrentDay {
            get {
                var day = SafePlayerPrefs.GetInt(CURRENT_DAY_PREFS_NAME, 0);
                return day;
            }
            private set {
                // The value is compared before it is written, so the event fires only on a real
                // change; adding 0 stores the same value without notifying.
                var changed = CurrentDay != value;
                Debug.Log(" Set Current Day: " + value);
                SafePlayerPrefs.SetInt(CURRENT_DAY_PREFS_NAME, value);

                if (changed) {
                    if (OnShowStateChanged != null) {
                        OnShowStateChanged();
                    }
                }
            }
        }

        public static int WeekDay { get { return CurrentDay % 8; } } //start from 1 to 7

        public static void Initialize(){
            time = new AutoSavingTimePlayerPrefs(SHOW_TIME);
            _notification = new AutoSavingNotification(NOTIFICATION_KEY);

            if ( !time.IsLoaded ) {
                NextDay(0);
            }
        }

        public static void NextDay(int delta = 1) {
            var t = TimeManager.CurrentDateTime;
            // The start time is midnight of today shifted by delta days, because only the date
            // parts are copied.
            time.StartTime = new DateTime(t.Year, t.Month, t.Day).AddDays(delta);
            _notification.Delete();
            _notification.Create("Take your gift!", "There is something interesting for You!", 60 * 60 * 24);
            AddDay(delta);
        }

        public static void SetLastShow(int delta = 0) {
            var t = TimeManager.CurrentDateTime;
            time.StartTime = new DateTime(t.Year, t.Month, t.Day).AddDays(delta);
        }

        public static void AddDay(int delta = 1) {
            // When WeekDay is 7, the delta is added twice, which skips the multiple of 8 that
            // would give WeekDay 0: day 7 with delta 1 becomes 9, so WeekDay goes from 7 to 1.
            if (delta > 0 && WeekDay == 7 ) {
                CurrentDay += delta;
            }
            CurrentDay += delta;
        }

        public static ShopBalance GetBalance(int day) {
            // Day rewards are stored as shop rows with ids offset by 9000, so day 3 reads ShopId
            // 9003; a missing row returns null after the warning.
            var balance = DataBaseManager.BalanceDataBase.Table<ShopBalance>().FirstOrDefault(x => x.ShopId == 9000 + day);
            if (balance == null) {
                Debug.LogWarning("Rewards Balance Not Found. day: " + day);
            }
            return balance;
        }

    }
}
