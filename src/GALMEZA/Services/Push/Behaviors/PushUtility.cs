/*
 * Shifts a UTC notification time out of the local night hours and hands the result back through
 * the ref parameter.
 */
using System;
using GALMEZA.Plugins.AndroidNative.Push;
using UnityEngine;
namespace GALMEZA.Services.Push.Behaviors{
    public static class PushUtility {
        /// <summary>
        /// Sets the silent.
        /// </summary>
        /// <param name="fireTime">Fire time.</param> Must be a Universal DateTime
        public static void SetSilent(ref DateTime fireTime) {
            // time settings
            // 10 - 23
            var from = DateTime.Today.AddHours(10);
            var to = DateTime.Today.AddHours(23);
            var nextStart = from.AddDays(1);

            var targetTime = fireTime.ToLocalTime();
            // A time after 23:00 but before tomorrow's 10:00 moves to tomorrow at 10:00, and a
            // time before today's 10:00 moves to today at 10:00; for example, 23:30 becomes 10:00
            // the next day.
            if (targetTime.CompareTo(to) > 0 && targetTime.CompareTo(nextStart) < 0) {
                targetTime = nextStart;
            }
            if (targetTime.CompareTo(from) < 0) {
                targetTime = from;
            }
            fireTime = targetTime.ToUniversalTime();
        } 
    }
}
