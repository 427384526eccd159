/*
 * Drives Unity's global fog from the weather and from the underwater state. Above water, each
 * UpdateComponent call eases RenderSettings.fogDensity toward a fixed density for the current
 * WeatherType. Swiming.OnUnderwaterChange, subscribed only while enabled, switches the TOD_Sky fog
 * mode, toggles the receiver object and sets UnderwaterDensity at once. Underwater, the gradient
 * picks UnderwaterColor from day progress, and UpdateShaderProperties applies it as the fog color.
 */
using UnityEngine;
using GALMEZA.Portable.Singletons;
using UnityEngine.Rendering.PostProcessing;


public class SimpleFog : AbstractWeatherEffect
{
    [Header("Underwater")]
    public bool IsUnderwater;
    public Color UnderwaterColor;
    public Gradient m_UnderwaterGradient;
    public GameObject UnderwaterFogReciver;

    public float UnderwaterDensity = 0.17f;

    public void Start()
    {
        RenderSettings.fog = true;
    }

    private void OnEnable() {
        Swiming.OnUnderwaterChange += SetUnderwater;
    }

    private void OnDisable() {
        Swiming.OnUnderwaterChange -= SetUnderwater;
    }

    private void SetUnderwater(bool state) {
        RenderSettings.fog = true;
        IsUnderwater = state;
        UnderwaterFogReciver.SetActive(state);
        TOD_Sky.Instance.Fog.Mode = state ? TOD_FogType.Atmosphere : TOD_FogType.Height;

        // On leaving water UpdateFog gets progress 1, and Mathf.Lerp with t = 1 returns the
        // target, so density snaps to the weather value instead of fading.
        if (IsUnderwater) {
            RenderSettings.fogDensity = UnderwaterDensity;
        } else UpdateFog(1f);

    }

    public override void UpdateComponent(float dayProgress)
    {
        if (!IsUnderwater) {
            // Mathf.Lerp toward the target by deltaTime/FadeTime on each call: with FadeTime 2 and
            // a 0.02 s frame, t is 0.01, so each frame closes 1% of the remaining gap, which
            // approaches the target rather than reaching it at a set time.
            UpdateFog(Time.deltaTime / FadeTime);
            return;
        }

        UnderwaterColor = m_UnderwaterGradient.Evaluate(dayProgress);
    }

    private void UpdateFog(float progress)
    {
        // Weather types not listed here leave the density where it is.
        switch (WeatherType)
        {
            case SimpleWeather.WeatherType.Clear:
                RenderSettings.fogDensity = Mathf.Lerp(RenderSettings.fogDensity, 0.005f, progress);
                break;
            case SimpleWeather.WeatherType.Cloudy:
                RenderSettings.fogDensity = Mathf.Lerp(RenderSettings.fogDensity, 0.01f, progress);
                break;
            case SimpleWeather.WeatherType.LightRain:
                RenderSettings.fogDensity = Mathf.Lerp(RenderSettings.fogDensity, 0.02f, progress);
                break;
            case SimpleWeather.WeatherType.HeavyRain:
                RenderSettings.fogDensity = Mathf.Lerp(RenderSettings.fogDensity, 0.03f, progress);
                break;
            case SimpleWeather.WeatherType.Foggy:
                RenderSettings.fogDensity = Mathf.Lerp(RenderSettings.fogDensity, 0.04f, progress);
                break;
        }
    }

    public override void UpdateShaderProperties()
    {
        if (IsUnderwater) {
            RenderSettings.fogColor = UnderwaterColor;
        }
    }

}
