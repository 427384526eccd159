using UnityEngine;

/// <summary>
/// A weather effect drawn by a particle system, such as rain.
/// </summary>
public abstract class AbstractWeatherParticles : AbstractWeatherEffect
{
    protected ParticleSystem _particleSystem;
    protected ParticleSystem.EmissionModule _emitor;
    protected ParticleSystem.MainModule _main;
}
