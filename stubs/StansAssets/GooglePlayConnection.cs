// Stand-in for Android Native's Google Play sign-in: Connect signs the local player in at once.
using System;
using SA.Common.Pattern;

/// <summary>
/// Connect never waits or fails here: the result event always carries IsSuccess true, unlike the
/// real sign-in, which can fail or be cancelled.
/// </summary>
public enum GPConnectionState
{
    STATE_DISCONNECTED,
    STATE_CONNECTED
}

public class GooglePlayConnectionResult
{
    public bool IsSuccess { get; internal set; }
}

public class GooglePlayConnection : Singleton<GooglePlayConnection>
{
    public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived;

    public static GPConnectionState State { get; private set; } = GPConnectionState.STATE_DISCONNECTED;

    public bool IsConnected => State == GPConnectionState.STATE_CONNECTED;

    public void Connect()
    {
        if (IsConnected)
        {
            return;
        }
        State = GPConnectionState.STATE_CONNECTED;
        UnityEngine.Debug.Log("[GooglePlayConnection] Connected");
        ActionConnectionResultReceived?.Invoke(new GooglePlayConnectionResult { IsSuccess = true });
        GooglePlayManager.Instance.LoadPlayer();
    }

    public void Disconnect()
    {
        if (!IsConnected)
        {
            return;
        }
        State = GPConnectionState.STATE_DISCONNECTED;
        UnityEngine.Debug.Log("[GooglePlayConnection] Disconnected");
    }

    public void SignOut()
    {
        Disconnect();
    }
}
