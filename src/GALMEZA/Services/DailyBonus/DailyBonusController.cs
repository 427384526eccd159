/*
 * Opens the DailyBonus scene additively over the menu each time MenuScene loads, provided the
 * bonus timer has started. Enabling the component initializes DailyBonusData, which must happen
 * before any check reads its timer. The two context-menu actions change the stored day or the
 * timer and then check again.
 */
using GALMEZA.Services.DailyBonus;
using UnityEngine;
using UnityEngine.SceneManagement;
namespace GALMEZA.Services.DailyBonus {
    public class DailyBonusController : MonoBehaviour {
        const string SCENE_NAME = "DailyBonus";
        #region Monobehaviour API

        void OnEnable() {
            DailyBonusData.Initialize();
            SceneManager.sceneLoaded += ListenSceneLoaded;
        }

        void ListenSceneLoaded(Scene arg0, LoadSceneMode arg1) {
            if (arg0.name == "MenuScene") {
                CheckDailyBonusState();
            }
        }
        void OnDisable() {
            SceneManager.sceneLoaded -= ListenSceneLoaded;
        }

        void CheckDailyBonusState() {
            if (!DailyBonusData.time.IsStarted) {
                return;
            }

            // The isLoaded test keeps repeated menu loads from stacking copies of the scene.
            if (!SceneManager.GetSceneByName(SCENE_NAME).isLoaded) {
                SceneManager.LoadScene(SCENE_NAME, LoadSceneMode.Additive);
            }
        }

        [ContextMenu("Collapse")]
        public void CollapseDays() {
            DailyBonusData.NextDay(0);
            CheckDailyBonusState();
        }

        [ContextMenu("Add a Day")]
        public void AddDay() {
            DailyBonusData.SetLastShow(-1);
            CheckDailyBonusState();
        }

        #endregion

    }
}
