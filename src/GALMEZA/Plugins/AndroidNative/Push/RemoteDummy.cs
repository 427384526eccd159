/*
 * No-op IRemotePushService: disposing and loading messages both do nothing.
 */
namespace GALMEZA.Plugins.AndroidNative.Push
{
    public sealed class RemoteDummy : IRemotePushService
    {
        public void Dispose() { }


        public void LoadMessage() { }
    }
}
