/*
 * Applies remote notification data to the daily bonus. A non-empty "clr" value calls
 * DailyBonusData.NextDay(0), and a non-empty "day" value calls AddDay(1) and then NextDay(0).
 * Neither value is read beyond being non-empty.
 */
using GALMEZA.Plugins.AndroidNative.Push;
using GALMEZA.Plugins.AndroidNative.Push.Data;
using GALMEZA.Services.DailyBonus;

namespace GALMEZA.Services.Push.Additional.NotificationHandlers
{
    public class GoldHandler : INotificationHandler
    {
        private const string GOLD_DATA_KEY = "day";
        private const string CLEAR_DATA_KEY = "clr";
        private const string PUSH_GOLD_PREFS = "gldfpsh";

        public bool HandleNotification(RemoteData data)
        {
            // The non-short-circuit |= runs both handlers on every notification, clear first; with
            // both keys present NextDay(0) runs twice, and the result is true if either key was
            // found.
            bool result = false;

            result |= HandleClear(data);
            result |= HandleGold(data);

            return result;
        }

        private bool HandleGold(RemoteData data)
        {
            string dayValue = GetValueFromData(data, GOLD_DATA_KEY);

            if (!string.IsNullOrEmpty(dayValue))
            {
                DailyBonusData.AddDay(1);
                DailyBonusData.NextDay(0);
                return true;
            }
            else
            {
                UnityEngine.Debug.Log("GOLD_HANDLER::Not found gold key in notification");
            }

            return false;
        }

        private bool HandleClear(RemoteData data)
        {
            string clrValue = GetValueFromData(data, CLEAR_DATA_KEY);

            if (!string.IsNullOrEmpty(clrValue))
            {
                DailyBonusData.NextDay(0);
                UnityEngine.Debug.Log("GOLD_HANDLER::Gold clear via notification");
                return true;
            }
            else
            {
                UnityEngine.Debug.Log("GOLD_HANDLER::Not found clear key in notification");
            }

            return false;
        }

        /// <summary>
        /// Callers treat a missing key and an empty value alike through string.IsNullOrEmpty.
        /// </summary>
        private string GetValueFromData(RemoteData data, string key)
        {
            string value = string.Empty;
            data.recievedData.TryGetValue(key, out value);

            return value;
        }
    }
}
