/*
 * Gives the player the experience bonus effect once per day-long window. On enable it subscribes
 * to PlayerStats.OnPlayerStart. When the player starts, it reads the stored due time under
 * ExperienceBonusKey. If there is no stored time, or the TimeManager clock has reached it, it
 * applies _effect to the PlayerLevelManager's object and stores the current time plus one day.
 * Unsubscribing in OnDisable stops a disabled controller from granting the bonus.
 */
using System;
using GALMEZA.Patterns;
using GALMEZA.Portable.Singletons;
using GALMEZA.Reusable.Scriptable;
using GALMEZA.Reusable.Scriptable.Powerups;
using GALMEZA.SaveSystem.Database;
using GALMEZA.Survival.Person;
using GALMEZA.Survival.Person.Level;
using UnityEngine;
using Random = UnityEngine.Random;

public class DailyExperienceController : MonoBehaviour {
      
    [SerializeField] private ExperienceBonusEffect _effect;
    public const string ExperienceBonusKey = "emit_pxe_ylyad";

    public AutoSavingTimePlayerPrefs Time;

    private void OnEnable()
    {
        PlayerStats.OnPlayerStart += ListenPlayerStart;
    }

    private void OnDisable()
    {
        PlayerStats.OnPlayerStart -= ListenPlayerStart;
    }

    private void ListenPlayerStart()
    {
        if (DataBasePrefs.HasKey(ExperienceBonusKey))
        {
            string time = DataBasePrefs.GetKey<string>(ExperienceBonusKey);
            
            Debug.Log("[DailyExperience]emit_pxe_ylyad " + time);
            
            // The time is written and read back with the default culture format; a culture change
            // between the two can make parsing fail, in which case the bonus is treated as due.
            DateTime exp = time.ToDateTime();
            // The bonus is due when the current time is at or past the stored time; one minute
            // before the stored time it is skipped, and at that exact time it is applied.
            if (DateTime.Compare(TimeManager.CurrentDateTime, exp)>=0)
            {
                _effect.ApplyTo(PlayerLevelManager.Instance.gameObject);
                // The next due time counts from now, not from the old due time, so a player who
                // returns three days late gets one bonus and a fresh one-day window.
                DataBasePrefs.WriteKey(ExperienceBonusKey, TimeManager.CurrentDateTime.AddDays(1).ToString());
            }
        }
        else
        {
            // With no stored key the bonus is granted at once and the first due time is written.
            _effect.ApplyTo(PlayerLevelManager.Instance.gameObject);
            DataBasePrefs.WriteKey(ExperienceBonusKey, TimeManager.CurrentDateTime.AddDays(1).ToString());
        }
    }
    
    /// <summary>
    /// Editor menu action that applies the effect without reading or moving the stored due time.
    /// </summary>
    [ContextMenu("Add Effect")]
    void AddEffect()
    {
        _effect.ApplyTo(PlayerLevelManager.Instance.gameObject);
    }
}
