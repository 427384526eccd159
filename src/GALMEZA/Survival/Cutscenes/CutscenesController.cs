/*
 * While enabled, waits for the player start event and, on a new game, loads the NewGameCutscene
 * scene additively so the game scene stays open.
 */
using GALMEZA.Patterns;
using GALMEZA.Survival.Person;
using GALMEZA.Survival.SaveLoadModule;
using UnityEngine.SceneManagement;

namespace GALMEZA.Survival.Cutscenes
{
    public class CutscenesController : SingletonMono<CutscenesController>
    {
        private AbstractCutscene _currentCutscene;

        private void OnEnable()
        {
            PlayerStats.OnPlayerStart += OnPlayerStartHandler;
        }

        /// <summary>
        /// The event is static, so the handler is removed when this component is disabled.
        /// </summary>
        private void OnDisable()
        {
            PlayerStats.OnPlayerStart -= OnPlayerStartHandler;
        }

        private void OnPlayerStartHandler()
        {
            if (SaveController.IsNewGame)
            {
                SceneManager.LoadScene("NewGameCutscene", LoadSceneMode.Additive);
            }
        }
    }
}
