// Stand-in for Android Native's GooglePlayManager: the signed-in player is the local user.
using System;
using SA.Common.Pattern;
using UnityEngine;

public class GooglePlayerTemplate
{
    public string playerId { get; internal set; }
    public string name { get; internal set; }
    public Texture2D icon { get; internal set; }
}

public class GooglePlayResult
{
    public bool IsSucceeded { get; internal set; }
    public string Message { get; internal set; } = string.Empty;
}

public class GooglePlayManager : Singleton<GooglePlayManager>
{
    public static event Action<GooglePlayerTemplate> OnPlayerDataRecived;

    public GooglePlayerTemplate player { get; private set; }

    public string currentAccount { get; private set; } = string.Empty;

    internal void LoadPlayer()
    {
        currentAccount = Environment.UserName;
        player = new GooglePlayerTemplate { playerId = currentAccount, name = currentAccount, icon = new Texture2D(1, 1) };
        OnPlayerDataRecived?.Invoke(player);
    }
}
