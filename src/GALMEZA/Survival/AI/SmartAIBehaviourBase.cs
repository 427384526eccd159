/*
 * Runs a SmartAI's finite state machine: each update first selects a state, then lets the machine
 * update.
 */
using UnityEngine;

namespace GALMEZA.Survival.AI
{
    public class SmartAIBehaviourBase : MonoBehaviour
    {
        public string activeState;
        public FiniteStateMachine<SmartAI, States> StateMachine;
        private float StateMachineLastUpdateTime = -1f;
        private float StatesLastUpdateTime = -1f;

        public bool CheckState(States state)
        {
            return state == StateMachine.GetCurrentState();
        }

        public virtual void Initialize(SmartAI root)
        {
        }

        public virtual void UpdateStateMachine()
        {
            if (StateMachine == null)
            {
                return;
            }

            SelectStates();
            StateMachine.Update();
        }

        /// <summary>
        /// Scans from the last state to the first and stops at the first active one, so later
        /// entries outrank earlier ones. It switches only when that state is not current and the
        /// current state reports IsEnded.
        /// </summary>
        public void SelectStates()
        {
            for (var i = StateMachine.StatesList.Count - 1; i >= 0; i--)
            {
                if (StateMachine[i].IsActive())
                {
                    if (StateMachine.CurrentState != StateMachine[i] && StateMachine.CurrentState.IsEnded())
                    {
                        StateMachine.ChangeState(StateMachine[i]);
                    }

                    break;
                }
            }
        }
    }
}
