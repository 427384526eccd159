using GALMEZA.Portable.Singletons;
using GALMEZA.Reusable;
using UnityEngine;

/// <summary>
/// Game time of day: DayCycle runs one unit per second from its minimum to its maximum (one day)
/// and wraps; Percents is the share of the day that has passed.
/// </summary>
public class DayCycleManager : SingletonMonoBehaviour<DayCycleManager>
{
    public RangedFloatValue DayCycle = new RangedFloatValue(0, 1440, 720);

    private void Update()
    {
        DayCycle.AddUnclamped(Time.deltaTime);

        // AddUnclamped (here or from sleeping) may pass the end of the day; the rest carries over.
        if (DayCycle.CurrentValue >= DayCycle.MaxValue)
        {
            DayCycle.Percents = DayCycle.Percents % 1f;
        }
    }
}
