/*
 * Debug handlers for toggles and sliders that change fog, day-cycle time, shader LOD, the
 * frame-rate cap, flying and game-over suppression. Each slider handler fixes its slider's range
 * first and then applies the current value.
 */
using UnityEngine;
using UnityEngine.UI;
using GALMEZA.Portable.UI;
using GALMEZA.Portable.Singletons;
using GALMEZA.Survival.Person;
using GALMEZA.Survival.GameOver;

public class GameAdminUIController : UIController
{
    public void SetFog(Toggle toggle)
    {
        RenderSettings.fog = toggle.isOn;
    }

    public void SetGameTime(Slider slider)
    {
        slider.wholeNumbers = false;
        slider.minValue = 0f;
        slider.maxValue = 1f;

        // Without a DayCycleManager the call only logs a warning, but the slider range has already
        // been set.
        if (!SingletonMonoBehaviour<DayCycleManager>.HasInstance)
        {
            Debug.LogWarning("[DayCycleManager] No Instance! ");
            return;
        }

        SingletonMonoBehaviour<DayCycleManager>.Instance.DayCycle.Percents = slider.value;
    }
    public void SetShaderLod(Slider slider)
    {
        slider.minValue = 0f;
        slider.maxValue = 300f;
        // The value is truncated to an int within 0..300, so 199.9 gives LOD 199.
        Shader.globalMaximumLOD = (int)slider.value;
    }

    public void SetTargetFrameRate(Slider slider)
    {
        slider.minValue = 5f;
        slider.maxValue = 60f;

        // The frame cap stays between 5 and 60 and is truncated to a whole number.
        Application.targetFrameRate = (int)slider.value;
    }

    public void SetFly(Toggle toggle)
    {
        SingletonMonoBehaviour<PersonInput>.Instance._controller.flying.Enabled = toggle.isOn;
    }

    public void SetImmortal(Toggle toggle)
    {
        GameOverManager.DisableGameOver = toggle.isOn;
    }
}
