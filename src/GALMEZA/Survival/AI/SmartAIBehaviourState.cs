using System;

namespace GALMEZA.Survival.AI
{
    /// <summary>
    /// A creature behaviour state; serializable so a behaviour can keep its states as inspector
    /// fields.
    /// </summary>
    [Serializable]
    public abstract class SmartAIBehaviourState : FSMState<SmartAI, States>
    {
    }
}
