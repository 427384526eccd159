/*
 * Every frame, sorts the registered fires by squared distance to Camera.main and enables the
 * lights of only the first MaxLights fires, disabling the rest. With no main camera, the lights
 * stay as they are. Register ignores duplicates.
 */
using System.Collections.Generic;
using GALMEZA.Portable.Singletons;
using UnityEngine;

/// <summary>
/// Keeps at most MaxLights fire lights on, the ones nearest the main camera; fires register
/// themselves while enabled.
/// </summary>
public class PointLightManager : AutoSingletonMonoBehaviour<PointLightManager>
{
    public int MaxLights = 4;

    private readonly List<GameFire> _fires = new List<GameFire>();

    public void Register(GameFire fire)
    {
        if (!_fires.Contains(fire))
        {
            _fires.Add(fire);
        }
    }

    public void UnRegister(GameFire fire)
    {
        _fires.Remove(fire);
    }

    private void Update()
    {
        var camera = Camera.main;
        if (!camera)
        {
            return;
        }

        var position = camera.transform.position;
        _fires.Sort((a, b) => (a.transform.position - position).sqrMagnitude
            .CompareTo((b.transform.position - position).sqrMagnitude));

        for (var i = 0; i < _fires.Count; i++)
        {
            if (_fires[i]._light)
            {
                // The index counts fires, not lights, so a fire without a light still takes a
                // place. Example: with MaxLights 4 and six fires, the nearest four are lit and
                // indexes 4 and 5 are off.
                _fires[i]._light.enabled = i < MaxLights;
            }
        }
    }
}
