/*
 * Settings screen that reflects and edits the values held by SettingsController. Every time it is
 * shown, OnEnable copies the current sound, sensitivity and graphics quality into the controls
 * whose references are set. Control callbacks pass each change to SettingsController. Play and
 * SetDefaults also save.
 */
using GALMEZA.Portable.Singletons;
using GALMEZA.Portable.UI;
using GALMEZA.Survival.UI;
using UnityEngine;
using UnityEngine.UI;

public class SettingsUIController : UIController
{
	[SerializeField] private Toggle soundToggle;
	[SerializeField] private Toggle hintsToggle;
	[SerializeField] private Slider sensitivitySlider;
	[SerializeField] private Slider graphicsQualitySlider;

	public void OnEnable()
	{
		if(soundToggle)
			soundToggle.isOn = AutoSingletonMonoBehaviour<SettingsController>.Instance.SettingsCurrent.Sound;
		if (sensitivitySlider)
			sensitivitySlider.value = AutoSingletonMonoBehaviour<SettingsController>.Instance.SettingsCurrent.Sensitivity;
		
		if (graphicsQualitySlider)
			graphicsQualitySlider.value = AutoSingletonMonoBehaviour<SettingsController>.Instance.SettingsCurrent.GraphicsQuality;
	}

	public void Play()
    {
		// Switches to the game canvas and then saves, so edits made on this screen are persisted
		// when leaving it.
		GameUIManager.Instance.SetActiveController<GameCanvasUIController>(true);
		AutoSingletonMonoBehaviour<SettingsController>.Instance.Save();
	}

	/// <summary>
	/// Writes a static flag on ResolutionManager directly instead of going through
	/// SettingsController, and nothing here saves it.
	/// </summary>
	public void SetAutOResolution(Toggle toggle)
	{
		ResolutionManager.IsAutoEnabled = toggle.isOn;
	}

	public void SetSensitivity(Slider slider)
	{
		AutoSingletonMonoBehaviour<SettingsController>.Instance.SetSensitivity(slider.value);
	}

	/// <summary>
	/// Defaults are saved at once, but the controls on screen are refreshed from settings only in
	/// OnEnable.
	/// </summary>
	public void SetDefaults()
	{
		AutoSingletonMonoBehaviour<SettingsController>.Instance.SetDefaults();
		AutoSingletonMonoBehaviour<SettingsController>.Instance.Save();
	}

	public void SetSound(Toggle toggle)
	{
		AutoSingletonMonoBehaviour<SettingsController>.Instance.SetSound(toggle.isOn);
	}

	public void SetGraphicLevel(Slider slider)
	{
		// The slider value is truncated, so 2.7 becomes quality level 2.
		AutoSingletonMonoBehaviour<SettingsController>.Instance.SetGraphic((int)slider.value);
	}
}
