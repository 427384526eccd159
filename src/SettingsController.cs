/*
 * Holds the current game settings and applies them to audio, input sensitivity, autosave period,
 * quality level, shader LOD and sky quality. On start it loads the settings file, which applies
 * what it reads through SetupSettings; with no file it picks a low or default preset by device
 * name, drops further on devices with little memory, and saves the result. The setters write
 * SettingsCurrent first and then push the value to the engine.
 */
using System;
using System.Linq;
using GALMEZA.Portable.Singletons;
using GALMEZA.Shading;
using UnityEngine;

public class SettingsController : AutoSingletonMonoBehaviour<SettingsController>
{
    public const int AUTOSAVE_DEFAULT_PERIOD = 60;
    /// <summary>
    /// Constructor order is sound, sensitivity, graphics quality, autosave period, shader LOD,
    /// which differs from the field order.
    /// </summary>
    public SettingsSerializable SettingsCurrent = new SettingsSerializable(true, 0.5f, 2, AUTOSAVE_DEFAULT_PERIOD,120);
    public SettingsSerrializer _settingsSave = new SettingsSerrializer("settings.xml");
    /// <summary>
    /// SettingsSerializable is a struct, so assigning a preset copies it and later setter calls
    /// never change the static presets.
    /// </summary>
    private static readonly SettingsSerializable SettingsDefault = new SettingsSerializable(true, 0.5f, 2, AUTOSAVE_DEFAULT_PERIOD, 120);
    private static readonly SettingsSerializable SettingsLow = new SettingsSerializable(true, 0.5f, 0, 120, 240);

    public String[] lowDevicies = new[]
    {"BLADE A310"};
    
    private void Start()
    {
        if (!_settingsSave.Load())
        {
            // Device names containing any listed entry get the low preset, which has graphics
            // quality 0 and a 120 autosave period.
            if (lowDevicies.Any(x => SystemInfo.deviceName.Contains(x)))
            {
                SetupSettings(SettingsLow);
            }else
                SetupSettings(SettingsDefault);

            // SystemInfo.systemMemorySize is in megabytes, so devices under 1 GB get quality level
            // 0 and the minimum shader LOD.
            if (SystemInfo.systemMemorySize < 1024)
            {
                SetOnlySettings(0);
                SetShaderLOD(100);
                Debug.Log($"[SettingsController] Device Name: {SystemInfo.deviceName}");
                SA.Common.Pattern.Singleton<AndroidNotificationManager>.Instance.ShowToastNotification(
                    GALMEZA.Localization.LocalizationManager.GetTip("Extra low settings."));
            }
            // Writing the file here means later starts take the Load path and skip the device
            // checks.
            _settingsSave.Save(SettingsCurrent);
        }
    }

    public void SetDefaults()
    {
        SettingsCurrent = SettingsDefault;
        SetupSettings(SettingsDefault);
    }

    public void Save()
    {
        _settingsSave.Save(SettingsCurrent);
    }

    public void SetupSettings(SettingsSerializable settings)
    {
        SettingsCurrent = settings;
        SetSound(settings.Sound);
        SetSensitivity(settings.Sensitivity);
        SetAutoSavePeriod(settings.AutosavePeriod);
        // SetGraphic recomputes ShaderLod from the quality level, so a ShaderLod read from file is
        // replaced by quality times 100.
        SetGraphic(settings.GraphicsQuality);
    }

    public void SetShaderLOD(int shaderLod)
    {
        SettingsCurrent.ShaderLod = shaderLod;
        ShaderProperties.Instance.SetShaderLOD(Mathf.Clamp(SettingsCurrent.ShaderLod, 100, 300));
    }

    public void SetSound(bool enable)
    {
        SettingsCurrent.Sound = enable;
    }


    public static event Action<float> OnSensitivityChange;
    
    public void SetSensitivity(float value)
    {
        SettingsCurrent.Sensitivity = value;
        OnSensitivityChange?.Invoke(value);
    }

    /// <summary>
    /// Changes only the engine quality level, leaving shader LOD and sky quality as they are.
    /// </summary>
    public void SetOnlySettings(int value)
    {
        SettingsCurrent.GraphicsQuality = value;
        QualitySettings.SetQualityLevel(value);
    }
    
    public void SetGraphic(int value)
    {
        // Quality 2 gives LOD 200; quality 0 is stored as 0 but applied as 100 by the clamp in
        // SetShaderLOD.
        SetShaderLOD (value * 100);

        SettingsCurrent.GraphicsQuality = value;
        if (TOD_Sky.Instance)
        {
            // Sky levels are one below the quality level and clamped to 0..2, so quality 0 or 1
            // gives 0 and quality 2 gives 1.
            TOD_Sky.Instance.CloudQuality = (TOD_CloudQualityType)Mathf.Clamp(value - 1, 0, 2);
            TOD_Sky.Instance.MeshQuality = (TOD_MeshQualityType)Mathf.Clamp(value - 1, 0, 2);
        }

        QualitySettings.SetQualityLevel(value);
    }
    public void SetAutoSavePeriod(int value)
    {
        SettingsCurrent.AutosavePeriod = value;
    }
}

[Serializable, System.Xml.Serialization.XmlRoot("Settings")]
public struct SettingsSerializable
{
    public int ShaderLod;
    public bool Sound;
    public float Sensitivity;
    public int GraphicsQuality;
    public int AutosavePeriod;

    public SettingsSerializable(bool sound, float sensitivity, int graphicsQuality, int autosavePeriod, int shaderLod)
    {
        Sound = sound;
        Sensitivity = sensitivity;
        GraphicsQuality = graphicsQuality;
        AutosavePeriod = autosavePeriod;
        ShaderLod = shaderLod;
    }

    public override string ToString()
    {
        return
            $" Sound {Sound} Sensitivity {Sensitivity} GraphicsQuality {GraphicsQuality} AutosavePeriod {AutosavePeriod} ShaderLod {ShaderLod}";
    }
}
