/*
 * Holds one parsed push message: its title, body, id and extra key/value pairs. The constructor
 * sets each value once, and the private setters keep outside code from changing them later.
 */
using System.Collections.Generic;
namespace GALMEZA.Plugins.AndroidNative.Push.Data {
    public sealed class RemoteData {
        public RemoteData(string messageID, string title, string msg, Dictionary<string, string> recievedData) {
            this.recievedData = recievedData;
            Title = title;
            Message = msg;
            MessageID = messageID;
        }

        public Dictionary<string, string> recievedData { get; private set; }

        public string Title { get; private set; }

        public string Message { get; private set; }

        public string MessageID { get; private set; }
    }
}
