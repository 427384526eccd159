using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// A point in time kept in PlayerPrefs under one key; setting it saves it at once.
/// </summary>
public class AutoSavingTimePlayerPrefs
{
    private readonly string _key;
    private DateTime _startTime;

    public AutoSavingTimePlayerPrefs(string key)
    {
        _key = key;
        long ticks;
        IsLoaded = long.TryParse(PlayerPrefs.GetString(key, string.Empty), NumberStyles.Integer, CultureInfo.InvariantCulture, out ticks);
        if (IsLoaded)
        {
            _startTime = new DateTime(ticks);
        }
    }

    /// <summary>
    /// True when a time was already stored under the key when this was created.
    /// </summary>
    public bool IsLoaded { get; private set; }

    public DateTime StartTime
    {
        get { return _startTime; }
        set
        {
            _startTime = value;
            PlayerPrefs.SetString(_key, value.Ticks.ToString(CultureInfo.InvariantCulture));
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// The stored time has been reached.
    /// </summary>
    public bool IsStarted
    {
        get { return TimeManager.CurrentDateTime >= _startTime; }
    }
}
