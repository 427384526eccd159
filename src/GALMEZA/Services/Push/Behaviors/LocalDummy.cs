/*
 * No-op ILocalPushService: creating a push, cancelling notifications and disposing all do nothing.
 */
using System;

namespace GALMEZA.Services.Push.Behaviors
{
    public sealed class LocalDummy : ILocalPushService
    {
        public void CreatePush(string title, string message, DateTime fireTime) { }


        public void CancelAllNotifications() { }


        public void Dispose() { }
    }
}
