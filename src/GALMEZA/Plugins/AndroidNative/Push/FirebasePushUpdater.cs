/*
 * Polls the remote push service every ten seconds and passes each batch of received messages to a
 * fixed set of notification handlers. The GCMRemote backend is created lazily on the first poll,
 * with OnRemoteMsgRecieved as its callback. That callback raises a static event, and each enabled
 * updater then runs every handler on every message in the batch.
 */
using System.Collections.Generic;
using GALMEZA.Plugins.AndroidNative.Push;
using GALMEZA.Plugins.AndroidNative.Push.Data;
using GALMEZA.Services.Push.Additional.NotificationHandlers;
using GALMEZA.Services.Push.Behaviors;
using UnityEngine;

namespace GALMEZA.Plugins.AndroidNative.Push {
    public class FirebasePushUpdater : MonoBehaviour {
        public static event OnMessageRecievedDelegate OnRemoteMessageRecievedEvent;
        IRemotePushService remoteBehavior;
        /// <summary>
        /// Each message goes through these handlers in array order.
        /// </summary>
        INotificationHandler[] _handlers = { new GoldHandler() };

        IRemotePushService _remoteBehavior {
            get {
                if (remoteBehavior != null) {
                    return remoteBehavior;
                }
                remoteBehavior = new GCMRemote(OnRemoteMsgRecieved);
                return remoteBehavior;
            }
        }

        void OnEnable() {
            OnRemoteMessageRecievedEvent += HandleMessages;
        }

        void OnDisable() {
            OnRemoteMessageRecievedEvent -= HandleMessages;
        }

        void OnDestroy() {
            // Reads the field, not the property, so destroying the updater before its first poll
            // does not create a backend only to dispose it.
            if (remoteBehavior != null) {
                remoteBehavior.Dispose();
            }
        }

        void HandleMessages(List<RemoteData> data) {
            foreach (var message in data) {
                foreach (var handler in _handlers) {
                    handler.HandleNotification(message);
                }
            }
        }

        void Start() {
            InvokeRepeating("UpdateRemoteMessages", 0, 10f);
        }

        void UpdateRemoteMessages() {
            _remoteBehavior.LoadMessage();
        }

        void OnRemoteMsgRecieved(List<RemoteData> data) {
            Debug.Log("invoke callback in push controller");
            if (OnRemoteMessageRecievedEvent != null) {
                OnRemoteMessageRecievedEvent.Invoke(data);
            }
        }
    }
}
