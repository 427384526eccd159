/*
 * A bed whose Use runs a Sleep coroutine. It fades OverlayManager's FadeImage to black, stores the
 * player's position as the respawn point, fires the SLEEP signal, advances the day cycle and fades
 * back. A non-null _sleep makes IsActive false, so the bed cannot be reused mid-sleep.
 */
using System.Collections;
using GALMEZA.Patterns;
using GALMEZA.Portable.Singletons;
using GALMEZA.Survival.GameOver;
using GALMEZA.Survival.Interact;
using GALMEZA.Survival.Person;
using UnityEngine;
using Zenject;
using static GALMEZA.Patterns.Base;

public class SleepingPlaceInteractable : InteractableBase
{
    private IEnumerator _sleep;
    public Transform  layingPosition;
    [Inject] private PlayerSignal _playerSignal;

    public override IconPath IconName => IconPath.SleepIcon;

    public override bool IsActive => enabled && gameObject.activeInHierarchy && _sleep == null;

    public override float InteractTime => 0.25f;

    public override void Use()
    {
        _sleep = Sleep();
        StartCoroutine(_sleep);
    }

    IEnumerator Sleep()
    {
        OverlayManager.Instance.FadeImage.gameObject.SetActive(true);
        OverlayManager.Instance.FadeImage.color = Color.clear;
        yield return ColorFade(OverlayManager.Instance.FadeImage, Color.black, 1, null);
        SetSpawnPoint();
        _playerSignal?.Fire(EventConstants.Player.SLEEP, string.Empty);
        // Asks ProgressStats for a quarter of the cycle, 6 when MaxValue is 24, and adds its
        // result unclamped.
        var possibleTime = PlayerStats.Instance.ProgressStats(SingletonMonoBehaviour<DayCycleManager>.Instance.DayCycle.MaxValue * 0.25f);
        SingletonMonoBehaviour<DayCycleManager>.Instance.DayCycle.AddUnclamped(possibleTime);
        yield return ColorFade(OverlayManager.Instance.FadeImage, Color.clear, 1, null);
        OverlayManager.Instance.FadeImage.gameObject.SetActive(false);
        _sleep = null;
    }

    public void SetSpawnPoint()
    {
        // The respawn point is the player's position at the moment of sleeping.
        SingletonMonoBehaviour<GameOverManager>.Instance.SetRaspawnPosition(SingletonMonoBehaviour<PersonInput>.Instance.transform.position);
    }

    private void OnEnable()
    {
        // The layer is set on every child too, unlike the single-object SetLayer elsewhere.
        gameObject.SetLayerRecursive(29);
    }

    public void SetLaying()
    {

    }
}
