/*
 * Pause menu buttons: Exit saves everything and loads the menu scene, the others switch to
 * settings or back to the game canvas, and each sends a "Screen"/"Pause" analytics event.
 */
using GALMEZA.Patterns;
using GALMEZA.Portable.Singletons;
using GALMEZA.Reusable.SceneLoader;
using GALMEZA.Services.Analytics;
using GALMEZA.Survival.SaveLoadModule;
using UnityEngine.SceneManagement;

namespace GALMEZA.Survival.UI
{
    public class PauseUIController : GALMEZA.Portable.UI.UIController
    {
        public void Exit()
        {
            // The save runs before the async scene load starts.
            SingletonMonoBehaviour<SaveController>.Instance.SaveAll(SaveController.GlobalSaveId);
            SingletonMono<SceneLoader>.Instance.LoadSceneAsync("MenuScene", LoadSceneMode.Single);

            AnalyticsService.SendEvent("Screen", "Pause", "Exit");
        }

        public void OpenSettings()
        {
            GameUIManager.Instance.SetActiveController<SettingsUIController>(true);

            AnalyticsService.SendEvent("Screen", "Pause", "Settings");
        }

        public void Play()
        {
            GameUIManager.Instance.SetActiveController<GameCanvasUIController>(true);

            AnalyticsService.SendEvent("Screen", "Pause", "Play");
        }
    }
}
