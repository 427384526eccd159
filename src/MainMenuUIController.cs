/*
 * Main menu Play button: loads the game scene asynchronously in single mode and, when continuing a
 * saved game rather than starting a new one, also triggers the advertise caller.
 */
using GALMEZA.Patterns;
using GALMEZA.Plugins.Advertise.Common;
using GALMEZA.Reusable.SceneLoader;
using GALMEZA.Survival.SaveLoadModule;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenuUIController : MonoBehaviour
{
    [SerializeField]
    private AdvertiseCaller _advertise;

    public void Play()
    {
        SingletonMono<SceneLoader>.Instance.LoadSceneAsync("GameScene", LoadSceneMode.Single);

        if (!SaveController.IsNewGame)
        {
            _advertise.Call();
        }
    }
}
