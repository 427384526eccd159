using UnityEngine;

/// <summary>
/// A box of the ambient state's sound: the unit cube scaled, turned and placed by this transform.
/// Registers with SoundZoneManager while enabled.
/// </summary>
public class SoundZone : MonoBehaviour
{
    public AmbientSoundState state;

    private void OnEnable()
    {
        if (SoundZoneManager.HasInstance)
        {
            SoundZoneManager.Instance.AddZone(this);
        }
    }

    /// <summary>
    /// The manager may already be gone when a scene unloads.
    /// </summary>
    private void OnDisable()
    {
        if (SoundZoneManager.HasInstance)
        {
            SoundZoneManager.Instance.SoundZones.Remove(this);
        }
    }

    public bool Check(Vector3 position)
    {
        var local = transform.InverseTransformPoint(position);
        return Mathf.Abs(local.x) <= 0.5f && Mathf.Abs(local.y) <= 0.5f && Mathf.Abs(local.z) <= 0.5f;
    }
}
