/*
 * Drives a rain particle system from the current weather type. Each UpdateComponent call eases the
 * emission rate and start colour toward a target for that weather. Each frame it closes a
 * Time.deltaTime / FadeTime share of the remaining gap, so values approach the target gradually
 * rather than landing on it. Clear and Cloudy fade both rate and colour out, the rain types jump
 * to a fixed rate, and Foggy keeps emitting but fades its colour to clear.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class RainParticles : AbstractWeatherParticles
{
    /// <summary>
    /// Unity calls Reset in the editor when the component is added or reset; it caches the same
    /// modules as Start.
    /// </summary>
    public void Reset()
    {
        _particleSystem = GetComponent<ParticleSystem>();
        _emitor = _particleSystem.emission;
        _main = _particleSystem.main;
    }

    public void Start()
    {
        _particleSystem = GetComponent<ParticleSystem>();

        _emitor = _particleSystem.emission;
        _main = _particleSystem.main;
    }

    public override void UpdateComponent(float dayProgress)
    {
        if (_particleSystem == null)
        {
            return;
        }
        
        // Fetched again on every call, so the writes go to the particle system currently assigned.
        _emitor = _particleSystem.emission;
        _main = _particleSystem.main;
        
        switch (WeatherType)
        {
            case SimpleWeather.WeatherType.Clear:
                // E.g. at 60 fps with FadeTime 2, t is about 0.0083, so a rate of 50 drops by
                // about 0.42 this frame.
                _emitor.rateOverTimeMultiplier =
                    Mathf.Lerp(_emitor.rateOverTimeMultiplier, 0, Time.deltaTime / FadeTime);
                _main.startColor = Color.Lerp(_main.startColor.color, Color.clear,
                    Time.deltaTime / FadeTime);
                break;
            case SimpleWeather.WeatherType.Cloudy:
                _emitor.rateOverTimeMultiplier =
                    Mathf.Lerp(_emitor.rateOverTimeMultiplier, 0, Time.deltaTime / FadeTime);
                _main.startColor = Color.Lerp(_main.startColor.color, Color.clear,
                    Time.deltaTime / FadeTime);
                break;
            case SimpleWeather.WeatherType.LightRain:
                _emitor.rateOverTimeMultiplier = 25;
                // Subtracting black scales only alpha: this gives (1,1,1,0.3), and heavy rain
                // gives alpha 0.5.
                _main.startColor =
                    Color.Lerp(_main.startColor.color, Color.white - (Color.black * 0.7f), Time.deltaTime / FadeTime);
                break;
            case SimpleWeather.WeatherType.HeavyRain:
                _emitor.rateOverTimeMultiplier = 50;
                _main.startColor =
                    Color.Lerp(_main.startColor.color, Color.white - (Color.black * 0.5f), Time.deltaTime / FadeTime);
                break;
            case SimpleWeather.WeatherType.Foggy:
                _emitor.rateOverTimeMultiplier = 25f;
                _main.startColor =
                    Color.Lerp(_main.startColor.color, Color.clear, Time.deltaTime / FadeTime);
                break;
            default:
                // Any other weather value throws.
                throw new ArgumentOutOfRangeException();
        }
    }

    public override void UpdateShaderProperties()
    {
    }
}
