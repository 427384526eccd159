/*
 * Makes the TutorialPhase3 message available when GameScene or NewGameCutscene is the active
 * scene, the message has not been shown and its helper event has been received.
 */
using GALMEZA.Portable.Singletons;
using UnityEngine.SceneManagement;

namespace GALMEZA.Survival.HelperSystem.Conditions
{
    public class ConditionTutorialPhase3 : AbstractHelperCondition
    {
        private const string GAME_SCENE_NAME = "GameScene";
        private const string CUTSCENE_TEMP = "NewGameCutscene";

        public ConditionTutorialPhase3()
        {
            _messageType = HelperMessageType.TutorialPhase3;
        }
        
        public override bool IsAvailable()
        {
            // Unlike phases 1 and 2, this compares against the active scene, so a scene that is
            // merely loaded does not pass.
            return (SceneManager.GetActiveScene().name == GAME_SCENE_NAME || SceneManager.GetActiveScene().name == CUTSCENE_TEMP)
                   && !HelperController.Instance.IsShowed(HelperMessageId) 
                   && HelperController.Instance.EventListener.IsRecieved(HelperEventType.TutorialPhase3);
        }
    }
}
