using UnityEngine;

/// <summary>
/// The storm's lightning: a particle system whose emission the weather sets (StormParticles).
/// </summary>
[RequireComponent(typeof(ParticleSystem))]
public class LightningParticles : StormParticles
{
    private void Awake()
    {
        _particleSystem = GetComponent<ParticleSystem>();
        _emitor = _particleSystem.emission;
    }
}
