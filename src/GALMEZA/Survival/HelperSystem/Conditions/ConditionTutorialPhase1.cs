/*
 * Makes the TutorialPhase1 message available once its helper event has been received, GameScene or
 * NewGameCutscene is loaded, and the message has not been shown. Tutorial completion is not
 * checked.
 */
using GALMEZA.Portable.Singletons;
using UnityEngine.SceneManagement;

namespace GALMEZA.Survival.HelperSystem.Conditions
{
    public class ConditionTutorialPhase1 : AbstractHelperCondition
    {
        private const string GAME_SCENE_NAME = "GameScene";
        private const string CUTSCENE_TEMP = "NewGameCutscene";

        public ConditionTutorialPhase1()
        {
            _messageType = HelperMessageType.TutorialPhase1;
        }
        
        public override bool IsAvailable()
        {
            // isLoaded is true for any loaded scene, so this passes even when the cutscene or game
            // scene is loaded but not active.
            return HelperController.Instance.EventListener.IsRecieved(HelperEventType.TutorialPhase1)
                   && (SceneManager.GetSceneByName(GAME_SCENE_NAME).isLoaded || SceneManager.GetSceneByName(CUTSCENE_TEMP).isLoaded)
                   && !HelperController.Instance.IsShowed(HelperMessageId);
        }
    }
}
