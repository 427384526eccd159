/*
 * Decides whether a helper message bound to one scene may show. The active scene must match, the
 * tutorial must be complete, the message must not have been shown yet, and every listed helper
 * event must have been received.
 */
using System.Linq;
using GALMEZA.Portable.Singletons;
using UnityEngine.SceneManagement;

namespace GALMEZA.Survival.HelperSystem.Conditions
{
    public class ConditionBasic : AbstractHelperCondition
    {
        private string _sceneName;
        private HelperEventType[] _eventsType;

        public ConditionBasic(HelperMessageType message, string sceneName, params HelperEventType[] eventType)
        {
            _messageType = message;
            _sceneName = sceneName;
            _eventsType = eventType;
        }

        public override bool IsAvailable()
        {
            // The checks short-circuit in order. With no event types given, All returns true, so
            // only the scene, tutorial and shown checks apply.
            return SceneManager.GetActiveScene().name == _sceneName
                   && HelperController.Instance.IsTutorialComplete()
                   && !HelperController.Instance.IsShowed(HelperMessageId)
                   && _eventsType.All(x => HelperController.Instance.EventListener.IsRecieved(x));
        }
    }
}
