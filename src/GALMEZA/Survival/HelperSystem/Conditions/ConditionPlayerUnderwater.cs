/*
 * Makes the PlayerUnderwater message available once the tutorial is complete, the given scene is
 * active and the message has not been shown. The player's swimming state must also be enabled.
 */
using GALMEZA.Portable.Singletons;
using GALMEZA.Survival.Person;
using UnityEngine.SceneManagement;

namespace GALMEZA.Survival.HelperSystem.Conditions
{
    public class ConditionPlayerUnderwater : AbstractHelperCondition
    {
        private string _sceneName;

        public ConditionPlayerUnderwater(string sceneName)
        {
            _sceneName = sceneName;
            _messageType = HelperMessageType.PlayerUnderwater;
        }

        public override bool IsAvailable()
        {
            // The swimming flag is read only after the earlier checks pass, because &&
            // short-circuits.
            return HelperController.Instance.IsTutorialComplete() 
                   && SceneManager.GetActiveScene().name == _sceneName
                   && !HelperController.Instance.IsShowed(HelperMessageId)
                   && SingletonMonoBehaviour<PersonInput>.Instance._controller._swiming.Enabled;
        }
    }
}
