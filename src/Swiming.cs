using System;
using UnityEngine;

/// <summary>
/// The player's swimming part: enabled while the player swims, that is while the camera is below
/// the water level plus swimOffset.
/// </summary>
[Serializable]
public class Swiming
{
    public static event Action<bool> OnUnderwaterChange;

    public Vector3 WaterLevel = Vector3.zero;
    public float swimOffset = 1f;

    private bool _enabled;

    /// <summary>
    /// Raises OnUnderwaterChange only when the value changes.
    /// </summary>
    public bool Enabled
    {
        get { return _enabled; }
        set
        {
            if (_enabled == value)
            {
                return;
            }

            _enabled = value;
            Debug.Log("[Swiming] Underwater " + value);
            OnUnderwaterChange?.Invoke(value);
        }
    }
}
