using System.Collections.Generic;
using GALMEZA.Plugins.AndroidNative.Push;
using GALMEZA.Plugins.AndroidNative.Push.Data;
using GALMEZA.Services.Push.Behaviors;
using UnityEngine;

namespace GALMEZA.Plugins.AndroidNative.Push {
    /// <summary>
    /// Polls for pushes every 10 seconds and rebroadcasts batches through a static event to any
    /// listener.
    /// </summary>
    public class FirebasePushUpdater : MonoBehaviour {
        public static event OnMessageRecievedDelegate OnRemoteMessageRecievedEvent;
        IRemotePushService remoteBehavior;

        /// <summary>
        /// Created lazily so registration with the native service happens on first poll, not at
        /// load.
        /// </summary>
        IRemotePushService _remoteBehavior {
            get {
                if (remoteBehavior != null) {
                    return remoteBehavior;
                }
                remoteBehavior = new GCMRemote(OnRemoteMsgRecieved);
                return remoteBehavior;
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
            // No subscribers means the batch is dropped.
            if (OnRemoteMessageRecievedEvent != null) {
                OnRemoteMessageRecievedEvent.Invoke(data);
            }
        }
    }
}
