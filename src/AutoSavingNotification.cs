using SA.Common.Pattern;

/// <summary>
/// One local notification whose id is kept in PlayerPrefs under a key, so it can be cancelled
/// after a restart.
/// </summary>
public class AutoSavingNotification
{
    private readonly string _key;

    public AutoSavingNotification(string key)
    {
        _key = key;
    }

    public void Create(string title, string message, int seconds)
    {
        var id = Singleton<AndroidNotificationManager>.Instance.ScheduleLocalNotification(title, message, seconds);
        SafePlayerPrefs.SetInt(_key, id);
    }

    /// <summary>
    /// Cancels the stored notification, if any.
    /// </summary>
    public void Delete()
    {
        if (!SafePlayerPrefs.HasKey(_key))
        {
            return;
        }
        Singleton<AndroidNotificationManager>.Instance.CancelLocalNotification(SafePlayerPrefs.GetInt(_key, 0));
        SafePlayerPrefs.DeleteKey(_key);
    }
}
