/*
 * Pulls queued push messages from the Android native cloud messaging service and delivers them in
 * batches. The constructor registers the device, subscribes to the service's events and starts a
 * load. Each loaded message is parsed, queued and removed from the service before the next one is
 * requested. When a load returns empty, a copy of the queue goes to the callback and the queue is
 * cleared. Push and registration events are only logged, and Dispose unsubscribes every handler.
 */
using System;
using System.Collections.Generic;
using GALMEZA.Plugins.AndroidNative.Push;
using GALMEZA.Plugins.AndroidNative.Push.Data;
using SA.Common.Pattern;
using UnityEngine;
namespace GALMEZA.Services.Push.Behaviors {
    public sealed class GCMRemote : IRemotePushService, IDisposable {
        const string GCM_DEBUG_TITLE = "GCM_REMOTE::";

        OnMessageRecievedDelegate _recivedCallback;

        List<RemoteData> _recievedMessages = new List<RemoteData>();
        /// <summary>
        /// A key containing any of these substrings is left out of the data dictionary, for example
        /// gcm.notification.title or collapse_key.
        /// </summary>
        List<string> _ignore = new List<string> { "gcm", "from", "google", "android", "collapse_key" };

        public GCMRemote(OnMessageRecievedDelegate recievedCallback) {
            _recivedCallback = recievedCallback;
            Singleton<GoogleCloudMessageService>.Instance.Init();
            Singleton<GoogleCloudMessageService>.Instance.RgisterDevice();
            GoogleCloudMessageService.ActionCouldMessageLoaded += OnMessageLoaded;
            GoogleCloudMessageService.ActionCMDRegistrationResult += OnRegistrationResult;
            GoogleCloudMessageService.ActionGCMPushReceived += OnPushRecieved;
            GoogleCloudMessageService.ActionGCMPushLaunched += OnPushRecieved;
            LoadMessage();
        }

        public void LoadMessage() {
            Singleton<GoogleCloudMessageService>.Instance.LoadLastMessage();
        }

        void OnPushRecieved(string arg1, Dictionary<string, object> arg2) {
            Debug.Log(GCM_DEBUG_TITLE + arg1);
            foreach (var item in arg2) {
                Debug.Log(string.Format("{0}key:{1} value:{2}", GCM_DEBUG_TITLE, item.Key, item.Value.ToString()));
            }
        }

        void OnMessageLoaded(string lastMessage) {
            if (string.IsNullOrEmpty(lastMessage)) {
                if (_recievedMessages.Count > 0) {
                    if (_recivedCallback != null) {
                        // A copy is passed because the queue is cleared right after the callback
                        // returns.
                        _recivedCallback(new List<RemoteData>(_recievedMessages));
                    }
                    _recievedMessages.Clear();
                }
                return;
            }
            Debug.Log(Singleton<GoogleCloudMessageService>.Instance.lastMessage);
            _recievedMessages.Add(HandleMessage(lastMessage));
            // The stored message is removed before the next load, and the chain of loads goes on
            // until a load reports an empty message.
            Singleton<GoogleCloudMessageService>.Instance.RemoveLastMessageInfo();
            LoadMessage();
        }

        void OnRegistrationResult(GP_GCM_RegistrationResult obj) {
            Debug.LogFormat("{0}On registration result.msg:{1}, \n id:{2}", GCM_DEBUG_TITLE, obj.Message, obj.RegistrationDeviceId);
        }

        public void Dispose() {
            GoogleCloudMessageService.ActionCouldMessageLoaded -= OnMessageLoaded;
            GoogleCloudMessageService.ActionGCMPushReceived -= OnPushRecieved;
            GoogleCloudMessageService.ActionGCMPushLaunched -= OnPushRecieved;
            GoogleCloudMessageService.ActionCMDRegistrationResult -= OnRegistrationResult;
        }

        /// <summary>
        /// Expects "key=value" pairs separated by commas, e.g. "gcm.notification.title=Hi, score=5"
        /// gives title "Hi" and data {score: 5}. A piece without '=' is joined back onto the previous
        /// value with its comma, and a repeated kept key makes Add throw.
        /// </summary>
        RemoteData HandleMessage(string msg) {
            var parsedMessage = new List<string>();
            foreach (var piece in msg.Split(',')) {
                // A piece stays separate only if it has '=' or is the first. For example, "body=a,
                // b, c=1" splits into "body=a", " b" and " c=1", and " b" is joined back, giving
                // "body=a, b" and " c=1".
                if (piece.Contains("=") || parsedMessage.Count == 0) {
                    parsedMessage.Add(piece);
                } else {
                    parsedMessage[parsedMessage.Count - 1] += "," + piece;
                }
            }
            Dictionary<string, string> recievedData = new Dictionary<string, string>();
            string title = string.Empty;
            string body = string.Empty;
            foreach (var item in parsedMessage) {
                var parsed = GetFromMessage(item);
                // Title and body are matched against the whole item text, so they are still read
                // even though the ignore list then drops these keys from the data.
                if (item.Contains("gcm.notification.title")) {
                    title = parsed.Value;
                }

                if (item.Contains("gcm.notification.body")) {
                    body = parsed.Value;
                }
                var toAdd = true;
                foreach (var ign in _ignore) {
                    // Matching is by substring, so any key containing "android" anywhere is
                    // dropped, not just that exact name.
                    if (parsed.Key.Contains(ign)) {
                        toAdd = false;
                    }
                }
                if (toAdd) {
                    recievedData.Add(parsed.Key, parsed.Value);
                }
            }
            var output = new RemoteData(string.Empty, title, body, recievedData);
            return output;
        }

        KeyValuePair<string, string> GetFromMessage(string pair) {
            // Each side is trimmed, and only the text before the first '=' and between the first
            // and second '=' is kept, so "a = b = c" gives key "a" and value "b".
            var points = pair.Split('=');
            for (int i = 0; i < points.Length; i++) {
                points[i] = points[i].Trim();
            }
            return new KeyValuePair<string, string>(points[0], points[1]);
        }

        DateTime UnixToDateTime(double timestamp) {
            // The timestamp is counted in milliseconds from the Unix epoch in UTC, so 1000 is one
            // second after it.
            DateTime unixStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            return unixStart.AddMilliseconds(timestamp);
        }
    }
}
