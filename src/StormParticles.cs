/*
 * Abstract weather-particle type that maps the weather type straight to an emission rate with no
 * easing: 0 for Clear and Cloudy, 25 and 50 for light and heavy rain, and 10 for fog.
 */
using System;
using UnityEngine;

public abstract class StormParticles : AbstractWeatherParticles
{
    /// <summary>
    /// Relies on _emitor having been set elsewhere, since it is not fetched here.
    /// </summary>
    public override void UpdateComponent(float dayProgress)
    {
        switch (WeatherType)
        {
            case SimpleWeather.WeatherType.Clear:
                _emitor.rateOverTimeMultiplier = 0;
                break;
            case SimpleWeather.WeatherType.Cloudy:
                _emitor.rateOverTimeMultiplier = 0;
                break;
            case SimpleWeather.WeatherType.LightRain:
                _emitor.rateOverTimeMultiplier = 25;
                break;
            case SimpleWeather.WeatherType.HeavyRain:
                _emitor.rateOverTimeMultiplier = 50;
                break;
            case SimpleWeather.WeatherType.Foggy:
                _emitor.rateOverTimeMultiplier = 10f;
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    public override void UpdateShaderProperties()
    {
    }
}
