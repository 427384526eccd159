/*
 * Adds a UI check to ConditionBasic: the game canvas must be active in the hierarchy while the
 * player canvas is not.
 */
using GALMEZA.Survival.UI;
using UnityEngine;

namespace GALMEZA.Survival.HelperSystem.Conditions
{
    public class ConditionNoInterface : ConditionBasic
    {
        public ConditionNoInterface(HelperMessageType message, string sceneName, HelperEventType eventType, bool checkTutorialForComplete = true)
            : base(message, sceneName, eventType){}
        
        public override bool IsAvailable()
        {
            // The null test on GameUIManager.Instance comes before either GetController call, so a
            // missing manager yields false instead of being dereferenced.
            return base.IsAvailable() && GameUIManager.Instance != null
                   && GameUIManager.Instance.GetController<GameCanvasUIController>().gameObject.activeInHierarchy
                   && !GameUIManager.Instance.GetController<PlayerCanvasUIController>().gameObject.activeInHierarchy;
        }
    }
}
