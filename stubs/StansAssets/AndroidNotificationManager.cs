// Stand-in for Android Native's local notifications and toasts: it keeps the scheduled list and logs.
using System;
using System.Collections.Generic;
using SA.Common.Pattern;
using UnityEngine;

public class LocalNotificationTemplate
{
    internal int Id { get; set; }
    public string Message { get; internal set; }
}

public class AndroidNotificationManager : Singleton<AndroidNotificationManager>
{
    [NonSerialized]
    private readonly List<LocalNotificationTemplate> _scheduled = new List<LocalNotificationTemplate>();
    private int _lastId;

    public IReadOnlyList<LocalNotificationTemplate> ScheduledNotifications => _scheduled;

    /// <summary>
    /// Nothing reaches the device: the notification is only listed and logged. Android Native hands
    /// it to Android to show later.
    /// </summary>
    public int ScheduleLocalNotification(string title, string message, int seconds)
    {
        var notification = new LocalNotificationTemplate
        {
            Id = ++_lastId,
            Message = message
        };
        _scheduled.Add(notification);
        Debug.Log($"[AndroidNotificationManager] Scheduled {notification.Id} \"{title}\" in {seconds} s: {message}");
        return notification.Id;
    }

    public void CancelLocalNotification(int id)
    {
        _scheduled.RemoveAll(n => n.Id == id);
        Debug.Log("[AndroidNotificationManager] Cancelled " + id);
    }

    public void CancelAllLocalNotifications()
    {
        _scheduled.Clear();
        Debug.Log("[AndroidNotificationManager] Cancelled all");
    }

    public void ShowToastNotification(string text)
    {
        Debug.Log("[AndroidNotificationManager] Toast: " + text);
    }
}
