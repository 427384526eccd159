/*
 * Adds Time.deltaTime to a timer each frame and, once it reaches ChangeTime, restarts the timer
 * and picks a new weather. It then gives every effect the current weather and the day's progress
 * from DayCycleManager, or 0 when there is none, and has the effect update.
 */
using GALMEZA.Portable.Singletons;
using UnityEngine;

/// <summary>
/// Picks the weather at random by weight every ChangeTime seconds and drives the weather effects
/// with it and with the time of day.
/// </summary>
public class SimpleWeather : SingletonMonoBehaviour<SimpleWeather>
{
    public enum WeatherType
    {
        Clear,
        Cloudy,
        LightRain,
        HeavyRain,
        Foggy
    }

    public WeatherType CurrentWeather = WeatherType.Clear;
    public float ChangeTime = 300f;

    [SerializeField] private WeatherType[] _weathers =
    {
        WeatherType.Clear, WeatherType.Cloudy, WeatherType.LightRain, WeatherType.HeavyRain, WeatherType.Foggy
    };

    [SerializeField] private float[] _weatherWeights = { 4f, 3f, 1f, 1f, 1f };
    [SerializeField] private AbstractWeatherEffect[] _effects = new AbstractWeatherEffect[0];

    private float _timer;

    private void Update()
    {
        _timer += Time.deltaTime;
        if (_timer >= ChangeTime)
        {
            // The timer restarts at 0, which drops any overshoot. Until the first change,
            // CurrentWeather keeps its inspector value.
            _timer = 0f;
            RandomizeWeather();
        }

        // Effects are given the weather every frame, so a change made through the context menu or
        // by setting CurrentWeather shows on the next frame.
        var dayProgress = DayCycleManager.HasInstance ? DayCycleManager.Instance.DayCycle.Percents : 0f;
        foreach (var effect in _effects)
        {
            effect.WeatherType = CurrentWeather;
            effect.UpdateComponent(dayProgress);
            effect.UpdateShaderProperties();
        }
    }

    [ContextMenu("Randomize Weather")]
    public void RandomizeWeather()
    {
        CurrentWeather = Extensions.RandomWithPercants(_weathers, _weatherWeights);
        Debug.Log("[SimpleWeather] " + CurrentWeather);
    }
}
