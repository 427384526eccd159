using UnityEngine;

namespace GALMEZA.Survival.AI.Person
{
    /// <summary>
    /// The creature behaviour: registers its states from lowest to highest priority and starts in
    /// Idle. A swimming creature chases with the Swim state instead of Pursue.
    /// </summary>
    public class SmartAIBehaviour : SmartAIBehaviourBase
    {
        public bool IsSwimming;

        public IdleBehaviourState Idle = new IdleBehaviourState();
        public PatrolBehaviourState Patrol = new PatrolBehaviourState();
        public PursueBehaviourState Pursue = new PursueBehaviourState();
        public SwimBehaviourState Swim = new SwimBehaviourState();
        public EvadeBehaviourState Evade = new EvadeBehaviourState();
        public EscapeBehaviourState Escape = new EscapeBehaviourState();
        public StayBehaviourState Stay = new StayBehaviourState();

        public override void Initialize(SmartAI root)
        {
            StateMachine = new FiniteStateMachine<SmartAI, States>(root);

            StateMachine.RegisterState(Stay);
            StateMachine.RegisterState(Idle);
            StateMachine.RegisterState(Patrol);
            StateMachine.RegisterState(IsSwimming ? (SmartAIBehaviourState)Swim : Pursue);
            StateMachine.RegisterState(Evade);
            StateMachine.RegisterState(Escape);

            StateMachine.ChangeState(States.Idle);
            Debug.Log("[SmartAIBehaviour] Initialize " + root.name);
        }
    }
}
