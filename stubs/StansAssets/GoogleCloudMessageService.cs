// Stand-in for Android Native's GCM push service: it hands on the messages that a test or try queues.
using System;
using System.Collections.Generic;
using SA.Common.Pattern;
using UnityEngine;

public class GP_GCM_RegistrationResult : GooglePlayResult
{
    public string RegistrationDeviceId { get; internal set; }
}

public class GoogleCloudMessageService : Singleton<GoogleCloudMessageService>
{
    public static event Action<string> ActionCouldMessageLoaded;
    public static event Action<GP_GCM_RegistrationResult> ActionCMDRegistrationResult;
    public static event Action<string, Dictionary<string, object>> ActionGCMPushReceived;
    public static event Action<string, Dictionary<string, object>> ActionGCMPushLaunched;

    [NonSerialized]
    private readonly Queue<string> _messages = new Queue<string>();
    private bool _registrationPending;

    public string lastMessage => _messages.Count > 0 ? _messages.Peek() : string.Empty;

    public void Init()
    {
        Debug.Log("[GoogleCloudMessageService] Init");
    }

    // The registration result arrives on the next frame, as the device's answer would.
    public void RgisterDevice()
    {
        _registrationPending = true;
    }

    public void LoadLastMessage()
    {
        ActionCouldMessageLoaded?.Invoke(lastMessage);
    }

    public void RemoveLastMessageInfo()
    {
        if (_messages.Count > 0)
        {
            _messages.Dequeue();
        }
    }

    // Test/host side: a push arrives with this payload ("key=value, key=value").
    public void QueueMessage(string payload)
    {
        _messages.Enqueue(payload);
        Debug.Log("[GoogleCloudMessageService] Push received: " + payload);
        ActionGCMPushReceived?.Invoke(payload, new Dictionary<string, object>());
    }

    private void Update()
    {
        if (!_registrationPending)
        {
            return;
        }
        _registrationPending = false;
        ActionCMDRegistrationResult?.Invoke(new GP_GCM_RegistrationResult
        {
            IsSucceeded = true,
            Message = "Registered",
            RegistrationDeviceId = Environment.MachineName
        });
    }
}
