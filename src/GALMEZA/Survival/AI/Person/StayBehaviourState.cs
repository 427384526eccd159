using System;

namespace GALMEZA.Survival.AI.Person
{
    /// <summary>
    /// A tamed creature's "Stay" order: never chosen by itself and never ended, so the creature
    /// stands still until another order changes the state.
    /// </summary>
    [Serializable]
    public class StayBehaviourState : SmartAIBehaviourState
    {
        public override States StateID => States.Stay;

        public override bool IsActive()
        {
            return false;
        }

        public override bool IsEnded()
        {
            return false;
        }

        public override void Enter()
        {
            Entity.Move.LerpSpeed(0);
        }
    }
}
