using GALMEZA.Plugins.AndroidNative.Push.Data;

namespace GALMEZA.Plugins.AndroidNative.Push
{
    /// <summary>
    /// Acts on the data of one push message; returns true when the message was for it.
    /// </summary>
    public interface INotificationHandler
    {
        bool HandleNotification(RemoteData data);
    }
}
