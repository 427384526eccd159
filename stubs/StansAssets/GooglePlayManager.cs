// Stand-in for Android Native's GooglePlayManager: the signed-in player is the local user.
using System;
using SA.Common.Pattern;
using UnityEngine;

public class GooglePlayerTemplate
{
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

    // The signed-in player lasts as long as the static connection state does.
    private static GooglePlayerTemplate _player;
    private static string _currentAccount = string.Empty;

    public GooglePlayerTemplate player => _player;

    public string currentAccount => _currentAccount;

    internal void LoadPlayer()
    {
        _currentAccount = Environment.UserName;
        _player = new GooglePlayerTemplate { name = _currentAccount, icon = new Texture2D(1, 1) };
        OnPlayerDataRecived?.Invoke(_player);
    }
}
