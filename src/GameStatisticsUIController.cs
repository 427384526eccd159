/*
 * Refreshes three debug labels every frame with the average experience per second over the last
 * minute, the current session and the player's current level, all read from GameStatisticManager.
 */
using GALMEZA.Patterns;
using GALMEZA.Portable.Singletons;
using GALMEZA.Portable.UI;
using GALMEZA.Survival.Person.Level;
using GALMEZA.Survival.Statistic;
using UnityEngine;
using UnityEngine.UI;

public class GameStatisticsUIController : UIController
{
    [SerializeField]
    private Text _minuteText;
    [SerializeField]
    private Text _levelText;
    [SerializeField]
    private Text _sessionText;

    private void Update()
    {
        _minuteText.text =      $"Period \"Last Minute\" \n Experience/Second {Singleton<GameStatisticManager>.Instance.PlayerLevel.AverageTimeExperience(60f)} ";
        _sessionText.text =     $"Period \"Session : {Singleton<GameStatisticManager>.Instance.SessionId}\" \n Experience/Second : {Singleton<GameStatisticManager>.Instance.PlayerLevel.AverageSessionExperience()} ";

        if(SingletonMonoBehaviour<PlayerLevelManager>.HasInstance)
        {
            // The level is truncated to an int before it is used both for display and for the
            // per-level average.
            int level = (int)SingletonMonoBehaviour<PlayerLevelManager>.Instance.GetLevel(-1f);
            _levelText.text =    $"Period \"Level : {level}\" \n  Experience/Second : {Singleton<GameStatisticManager>.Instance.PlayerLevel.AverageLevelExperience(level)}";
        }
        else
        {
            _levelText.text = $" No Player ";
        }
    }
}
