using System;
using UnityEngine;

/// <summary>
/// The game's clock for timers and saves, the first launch time, and the engine time scale.
/// </summary>
public static class TimeManager
{
    private const string FIRST_LAUNCH_KEY = "FIRST_LAUNCH_TIME";

    private static DateTime _launchTime;

    /// <summary>
    /// The device clock at launch (read on first use), advanced by the engine's real-time clock.
    /// </summary>
    public static DateTime CurrentDateTime
    {
        get
        {
            if (_launchTime == default(DateTime))
            {
                _launchTime = DateTime.Now.AddSeconds(-Time.realtimeSinceStartup);
            }
            return _launchTime.AddSeconds(Time.realtimeSinceStartup);
        }
    }

    /// <summary>
    /// The device clock is the time source, so it is ready from the start.
    /// </summary>
    public static bool IsInited
    {
        get { return true; }
    }

    /// <summary>
    /// Recorded the first time it is asked for and kept in PlayerPrefs from then on.
    /// </summary>
    public static DateTime GetFirstLaunchTime()
    {
        var firstLaunch = new AutoSavingTimePlayerPrefs(FIRST_LAUNCH_KEY);
        if (!firstLaunch.IsLoaded)
        {
            firstLaunch.StartTime = CurrentDateTime;
        }
        return firstLaunch.StartTime;
    }

    /// <summary>
    /// The only caller restores normal speed with a duration of 0, which applies at once; a longer
    /// duration is not eased and also applies at once.
    /// </summary>
    public static void SetTimeScale(float timeScale, float duration)
    {
        Debug.Log("[TimeManager] SetTimeScale " + timeScale);
        Time.timeScale = timeScale;
    }
}
