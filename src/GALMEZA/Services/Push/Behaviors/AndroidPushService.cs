/*
 * Local push service whose CreatePush returns early for fire times not later than the current UTC
 * time and passes later ones to PushUtility.SetSilent; cancelling and disposing do nothing.
 */
using System;

namespace GALMEZA.Services.Push.Behaviors
{
    public sealed class AndroidPushService : ILocalPushService
    {
        public void CreatePush(string title, string message, DateTime fireTime)
        {
            if (fireTime.CompareTo(DateTime.UtcNow) <= 0)
            {
                return;
            }

            PushUtility.SetSilent(ref fireTime);
        }

        public void CancelAllNotifications()
        {
        }

        public void Dispose()
        {
        }
    }
}
