/*
 * Sets the day cycle's Percents to DayTimePercents once at start when SetOnStart is on; if the
 * DayCycleManager instance isn't available yet, a coroutine checks every frame until it is and
 * then applies the value.
 */
using GALMEZA.Portable.Singletons;
using GALMEZA.Reusable.Scriptable.Powerups;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SetDayTime : MonoBehaviour
{
    [SerializeField] private bool SetOnStart = true;
    [SerializeField] private float DayTimePercents = 0.72f;

    private void Start()
    {
        if (!SetOnStart)
            return;

        if (DayCycleManager.Instance) {
            DayCycleManager.Instance.DayCycle.Percents = DayTimePercents;
        } else {
            StartCoroutine(SetGameTime(DayTimePercents));
        }
    }

    private IEnumerator SetGameTime(float time) {
        while (!DayCycleManager.Instance) {
            yield return null;
        }

        DayCycleManager.Instance.DayCycle.Percents = time;
    }
}
