using GALMEZA.Portable.Singletons;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SoundZoneManager : SingletonMonoBehaviour<SoundZoneManager>
{
    public List<SoundZone> SoundZones = new List<SoundZone>();

    /// <summary>
    /// Method that we call to add sound zone to list.
    /// </summary>
    /// <param name="zone"></param>
    public void AddZone(SoundZone zone)
    {
        // Duplicate registrations are ignored, so a zone is checked only once.
        if (SoundZones.Contains(zone))
            return;

        SoundZones.Add(zone);
    }

    /// <summary>
    /// Method to check all sound zones.
    /// </summary>
    /// <param name="position"></param>
    /// <returns></returns>
    public SoundZone[] CheckZones(Vector3 position)
    {
        return SoundZones.Where(x => x.Check(position)).ToArray();
    }

    /// <summary>
    /// Method to return sound zone with smallest bounds.
    /// </summary>
    /// <param name="position"></param>
    /// <returns></returns>
    public SoundZone GetZone(Vector3 position)
    {
        return GetSmalest(SoundZones.Where(x => x.Check(position)));
    }

    /// <summary>
    /// Get smallest zone From Array.
    /// </summary>
    /// <param name="zones"></param>
    /// <returns></returns>
    public SoundZone GetSmalest(IEnumerable<SoundZone> zones)
    {
        var smallest = float.MaxValue;
        SoundZone returnedZone = null;

        foreach (var z in zones)
        {
            float square = z.transform.lossyScale.sqrMagnitude;
             
            if(square < smallest)
            {
                returnedZone = z;
                smallest = square;
            }
        }

        return returnedZone;
    }
}
