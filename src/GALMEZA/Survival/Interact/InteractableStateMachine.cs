/*
 * Combines several interactable components on one GameObject into a single interactable, exposing
 * the active one as the current state of a finite state machine. On enable each listed component
 * is registered as a state and disabled, so only this component passes the enabled filter in
 * InteractionTrigger. Every read of IsActive re-runs state selection, and Use and InteractTime
 * forward to the selected component, as IconName does when no more than one is active.
 */
using System.Linq;
using GALMEZA.Patterns;
using Unity.Profiling;
using UnityEngine;
using UnityEngine.Profiling;

namespace GALMEZA.Survival.Interact
{
    public class InteractableStateMachine : InteractableBase
    {
        /// <summary>
        /// Collecting Interactable Component to Array
        /// </summary>
        public InteractableBase[] allInteractable;


        /// <summary>
        /// Initializing FSM with StateID(InteractableBase)
        /// </summary>
        private FiniteStateMachine<InteractableStateMachine, InteractableBase> finiteStateMachine;


        public string CurrentState;
        public bool _isActive;
        public bool _isNull;
        public      IconPath       MenuIconPath = IconPath.MenuIcon;



        void OnEnable()
        {
            InitializeStateMachine();
            // Layer 29 is the layer that InteractionTrigger's overlap query and
            // ScreenUseController's raycasts mask for, so every child collider becomes findable.
            gameObject.SetLayerRecursive(29);
        }

 
        public void InitializeStateMachine()
        {
            /// <summary>
            /// FSM Register
            /// </summary>
            finiteStateMachine = new FiniteStateMachine<InteractableStateMachine, InteractableBase>(this);
           
            foreach (var interactable in allInteractable)
            {
                finiteStateMachine.RegisterState(new InteractableState(interactable));

                /// <summary>
                /// Disabing component after initialization
                /// </summary>
                interactable.enabled = false;
                interactable.Initialize();
            }
        }


        public override void Use()
        {
             finiteStateMachine.CurrentState.StateID.Use();
        }

        public int ActiveCount
        {
            get { return allInteractable.Count(x => x.IsActive); }
        }


        public InteractableBase[] GetAllActive()
        {
            return allInteractable.Where(x => x.IsActive).ToArray();
        }
        
        [ContextMenu("SelectStates")]
        public void SelectStates()
        {
            // Nothing can be selected before InitializeStateMachine has run.
            if (finiteStateMachine == null) return;
            
            var length = finiteStateMachine.StatesList.Count;
            // States are checked in registration order, which is the order of allInteractable, so
            // the first active one has priority.
            for (var i = 0; i < length; i++)
            {
                var state = finiteStateMachine.StatesList[i];

                if (state.IsActive())
                {
                    // Switches only when there is no current state, or when this active state
                    // differs from a current one that has ended. A still-active current state is
                    // kept: with states A and B, current B active and A becoming active, B stays
                    // until it goes inactive.
                    if (finiteStateMachine.CurrentState == null ||
                        state != finiteStateMachine.CurrentState &&
                        finiteStateMachine.CurrentState.IsEnded())
                    {
                        CurrentState = state.StateID.ToString();
                        
                        /// <summary>
                        /// we are not changing state if current is null, or active.
                        /// </summary>
                        if (finiteStateMachine.CurrentState != null) UnHightlight();
                        finiteStateMachine.ChangeState(state.StateID);
                    }

                    // Returns after the first active state whether or not it switched, so later
                    // states are never looked at.
                    return;
                }
            }

            
            // No state is active, so the machine is left without a current state and IsActive
            // reports false.
            finiteStateMachine.ChangeState((FSMState<InteractableStateMachine, InteractableBase>) null);
        }

        public override bool IsActive
        {
            get
            {
                if (!enabled || !gameObject.activeInHierarchy) return false;

                // Reading this property selects the state as a side effect; _isNull and _isActive
                // only record the result for inspection.
                SelectStates();

                _isNull = finiteStateMachine.CurrentState == null;
                if (!_isNull) _isActive = finiteStateMachine.CurrentState.StateID.IsActive;

                return (gameObject.activeInHierarchy && finiteStateMachine.CurrentState != null &&
                        finiteStateMachine.CurrentState.StateID.IsActive);
            }
        }


        public override IconPath IconName
        {
            get
            {
                // With more than one active component the shared menu icon is shown; otherwise the
                // icon comes from the current state, which an earlier IsActive read selects.
                return ActiveCount > 1 ? MenuIconPath : finiteStateMachine.CurrentState.StateID.IconName;
            }
        }
        

        public override float InteractTime
        {
            get { return finiteStateMachine.CurrentState.StateID.InteractTime; }
        }

        /// <summary>
        /// Just a helper for user, allInteractable must be serialized
        /// Be careful with Cached versions.
        /// </summary>
        [ContextMenu("Find Interactables")]
        void Find()
        {
            // Excludes itself, since this component is also an InteractableBase on the same
            // GameObject.
            allInteractable = GetComponents<InteractableBase>().Where(x=>x!=this).ToArray();
            foreach (var item in allInteractable)
            {
                item.enabled = false;
            }
        }
    }
}
