using System;
using UnityEngine;

/// <summary>
/// A timed window kept in PlayerPrefs under its key: it starts delay minutes after it is set up
/// and lasts length minutes, across restarts.
/// </summary>
public class TimeEvent
{
    private const string NOTIFICATION_SUFFIX = "_NOTIFICATION";

    private readonly string _key;
    private readonly int _delayMinutes;
    private readonly int _lengthMinutes;
    private AutoSavingTimePlayerPrefs _start;

    public TimeEvent(string key, int delayMinutes, int lengthMinutes)
    {
        _key = key;
        _delayMinutes = delayMinutes;
        _lengthMinutes = lengthMinutes;
    }

    public bool IsInited { get; private set; }

    private DateTime EndTime
    {
        get { return _start.StartTime.AddMinutes(_lengthMinutes); }
    }

    /// <summary>
    /// A stored window that has not ended is kept; otherwise a new one starts delay minutes from
    /// now. With notify, a local notification is set for the new start.
    /// </summary>
    public void Initialization(bool notify = false)
    {
        _start = new AutoSavingTimePlayerPrefs(_key);
        IsInited = true;
        if (_start.IsLoaded && !IsEnded())
        {
            return;
        }

        _start.StartTime = TimeManager.CurrentDateTime.AddMinutes(_delayMinutes);
        Debug.Log("[TimeEvent] " + _key + " starts at " + _start.StartTime);
        if (notify && _delayMinutes > 0)
        {
            var notification = new AutoSavingNotification(_key + NOTIFICATION_SUFFIX);
            notification.Delete();
            notification.Create("Something new!", "Come back and see what has appeared on the map.", _delayMinutes * 60);
        }
    }

    public bool IsActive()
    {
        var now = TimeManager.CurrentDateTime;
        return IsInited && now >= _start.StartTime && now < EndTime;
    }

    public bool IsEnded()
    {
        return IsInited && TimeManager.CurrentDateTime >= EndTime;
    }

    /// <summary>
    /// Forgets the stored window; the next Initialization starts a new one.
    /// </summary>
    public void Delete()
    {
        PlayerPrefs.DeleteKey(_key);
        IsInited = false;
    }

    /// <summary>
    /// Writes the stored window to disk when its owner goes away.
    /// </summary>
    public void Dispose()
    {
        PlayerPrefs.Save();
    }
}
