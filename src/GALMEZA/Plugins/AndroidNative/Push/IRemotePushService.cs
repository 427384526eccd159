using System;

namespace GALMEZA.Plugins.AndroidNative.Push
{
    /// <summary>
    /// Source of remote push messages; LoadMessage asks it for the messages that arrived.
    /// </summary>
    public interface IRemotePushService : IDisposable
    {
        void LoadMessage();
    }
}
