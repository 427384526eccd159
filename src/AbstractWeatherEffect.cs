using UnityEngine;

/// <summary>
/// One visible part of the weather. SimpleWeather sets WeatherType and runs it every frame with
/// the share of the day that has passed; FadeTime is the seconds a change takes to show.
/// </summary>
public abstract class AbstractWeatherEffect : MonoBehaviour
{
    public SimpleWeather.WeatherType WeatherType;
    public float FadeTime = 2f;

    public abstract void UpdateComponent(float dayProgress);

    public abstract void UpdateShaderProperties();
}
