/*
 * Wraps one InteractableBase as a state of the interactable state machine, using the component
 * itself as the state ID and its IsActive flag for both activity and ending; entering the state
 * calls the component's OnStateEnter.
 */
using UnityEngine;

namespace GALMEZA.Survival.Interact {
    public class InteractableState : FSMState<InteractableStateMachine, InteractableBase>
    {
        public InteractableBase _InteractableID;


        /// <summary>
        /// FSMState Initialization 
        /// </summary>
        public InteractableState(InteractableBase interactableID)
        {
            _InteractableID = interactableID;
        }

        public override InteractableBase StateID
        {
            get { return _InteractableID; }
        }

        public override bool IsActive()
        {
            return _InteractableID.IsActive;
        }

        public override bool IsEnded()
        {
            return !_InteractableID.IsActive;
        }

        public override void Enter()
        {
            _InteractableID.OnStateEnter();
        }
    }
}
