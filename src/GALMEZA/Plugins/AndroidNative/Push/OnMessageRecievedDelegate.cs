using System.Collections.Generic;
using GALMEZA.Plugins.AndroidNative.Push.Data;

namespace GALMEZA.Plugins.AndroidNative.Push
{
    /// <summary>
    /// Receives one batch of parsed push messages.
    /// </summary>
    public delegate void OnMessageRecievedDelegate(List<RemoteData> data);
}
