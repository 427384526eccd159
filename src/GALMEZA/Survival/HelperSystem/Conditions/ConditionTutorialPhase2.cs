/*
 * Makes the TutorialPhase2 message available under the same three checks as phase 1: its helper
 * event has been received, GameScene or NewGameCutscene is loaded, and the message has not been
 * shown.
 */
using GALMEZA.Portable.Singletons;
using UnityEngine.SceneManagement;

namespace GALMEZA.Survival.HelperSystem.Conditions
{
    public class ConditionTutorialPhase2 : AbstractHelperCondition
    {
        private const string GAME_SCENE_NAME = "GameScene";

        public ConditionTutorialPhase2()
        {
            _messageType = HelperMessageType.TutorialPhase2;
        }
        
        public override bool IsAvailable()
        {
            // The cutscene scene name is written inline here, while phase 1 and phase 3 keep it in
            // a constant.
            return HelperController.Instance.EventListener.IsRecieved(HelperEventType.TutorialPhase2)
                   && (SceneManager.GetSceneByName(GAME_SCENE_NAME).isLoaded || SceneManager.GetSceneByName("NewGameCutscene").isLoaded)
                   && !HelperController.Instance.IsShowed(HelperMessageId);
        }
    }
}
