/*
 * An admin panel that builds one clickable slot for each child UI controller and exposes slider
 * and button handlers for debug tweaks. Initialize spawns pooled slots under _root, labels each
 * one with its controller's type name, and sends a click back to SetActiveController with that
 * controller. The other methods each hand a value or request to a singleton: day-cycle time,
 * shader LOD, resolution, the Google Play and billing connections, and an additively loaded
 * friends scene.
 */
using UnityEngine;
using GALMEZA.Portable.UI;
using GALMEZA.Portable.Singletons;
using GALMEZA.Services.PlayServices;

using GALMEZA.Survival.UI;

using SA.Common.Pattern;
using UnityEngine.UI;

using UnityEngine.SceneManagement;
using GALMEZA.Patterns;
using GALMEZA.Services.Billings;

public class AdminPanelUIContoller : UIControllerParent
{
    [SerializeField]
    public SimpleUISlot _slotPrefab;
    [SerializeField]
    public Transform _root;

    public override void Initialize()
    {
        foreach (var uiController in UIControllers)
        {
            SimpleUISlot slot = AutoSingletonMonoBehaviour<GALMEZA.Portable.Pool.SmartPool>.Instance.Spawn(_slotPrefab);
            slot.transform.SetParent(_root);
            // SetParent keeps world scale by default, so the local scale is reset to keep the slot
            // from taking on the parent's scaling.
            slot.transform.localScale = Vector3.one;
            slot.SetText(uiController.GetType().ToString());
            // The controller is passed as the callback's state object and cast back inside, so
            // each slot activates its own controller.
            slot.SetCallback((s, o) => 
            {
                SetActiveController(o as UIController);
            }, uiController);
        }
    }

    public void SetTime(Slider slider)
    {
        // The range is forced to 0..1 on every call because the value is written as a fraction of
        // the day cycle.
        slider.minValue = 0f;
        slider.maxValue = 1f;

        SingletonMonoBehaviour<DayCycleManager>.Instance.DayCycle.Percents = slider.value;
    }
    public void SetShaderLod(Slider slider)
    {
        // The slider value is truncated to an int LOD, so 150.7 becomes 150.
        AutoSingletonMonoBehaviour<SettingsController>.Instance.SetShaderLOD((int)slider.value);
    }

    public void SetResolution(Slider slider)
    {
        SingletonMonoBehaviour<ResolutionManager>.Instance.UpdateResolution(slider);
    }


    public void Connect()
    {
        SA.Common.Pattern.Singleton<GooglePlayConnection>.Instance.Connect();
    }

    public void LoadAvalible()
    {
        SingletonMonoBehaviour<GoogleServicesManager>.Instance.LoadAvalibleAccs();
    }

    public void OpenGoogleSocial()
    {
        SceneManager.LoadSceneAsync("GoogleFriends", LoadSceneMode.Additive);
    }

    public void ConnectShop()
    {
        SingletonMonoBehaviour<BillingManager>.Instance.Connect();
    }

    public void ClearSaves()
    {
    }
}
