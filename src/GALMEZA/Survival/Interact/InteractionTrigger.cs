/*
 * Tracks the interactables near a singleton trigger object and keeps the closest one highlighted.
 * Each frame it finds colliders on layer 29 inside a sphere and collects the enabled, active
 * interactables on them or their parents. It then drops tracked items that left range or went
 * inactive, adds new nearby ones and picks the closest tracked item. Changing the closest item
 * moves the highlight and raises OnInteractionEnable; ScreenUseController also adds items directly
 * through Spawn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GALMEZA.Portable;
using GALMEZA.Portable.Pool;
using GALMEZA.Portable.Singletons;
using UnityEngine;
using UnityEngine.Profiling;
#pragma warning disable 219
#pragma warning disable 618

namespace GALMEZA.Survival.Interact
{
    [RequireComponent(typeof(SphereCollider))]
    public class InteractionTrigger : SingletonMonoBehaviour<InteractionTrigger>
    {
        public static event Action OnIconAdded = () => { };
        public static event Action<bool> OnInteractionEnable;

        InteractableBase _closest;

        [SerializeField] private const float DEFAULT_RANGE = 2.5f;
        [SerializeField] private float _interactRange = DEFAULT_RANGE;

        /// <summary>
        /// Closest interactable item. 
        /// </summary>
        public InteractableBase Closest
        {
            get { return _closest; }

            private set
            {
                // Only a real change moves the highlight and raises the event, passing true when
                // an item is now closest and false when none is.
                if (value != _closest)
                {
                    if (_closest != null) _closest.UnHightlight();
                    if (value != null) value.HightLight();

                    if (OnInteractionEnable != null)
                        OnInteractionEnable(value != null);
                }

                _closest = value;
            }
        }

        /// <summary>
        /// WorldPosition of the Interactable Item 
        /// </summary>
        public Vector3 WorldPosition
        {
            get { return transform.position; }
        }

        public float InteractRange
        {
            get { return _interactRange; }
            set { _interactRange = value; }
        }

        List<InteractableBase> _spawned = new List<InteractableBase>();
        List<InteractableBase> _dirtyInteractables = new List<InteractableBase>();

        

        [SerializeField] 
        Collider[] _dirtyColliders = new Collider[10];

        public override void Awake()
        {
            base.Awake();
            
            // Recreated on Awake, so the query holds at most 10 colliders per frame whatever the
            // serialized size; further overlaps are not seen.
            _dirtyColliders = new Collider[10];
        }

        void Update()
        {
            CheckColliders();

            // Drops entries whose objects were destroyed, which compare equal to null under
            // Unity's object equality, before distances are measured.
            _spawned.RemoveAll(x => x == null);
            Closest = WorldPosition.Closest(_spawned);
        }

        public Vector3 Center
        {
            get { return transform.position; }
        }

        public float Raduis
        {
            // The overlap search uses half the range while IsNear uses the full range: with the
            // default 2.5, new items are found within 1.25 but stay tracked out to 2.5.
            get { return InteractRange / 2; }
        }

        

        public void Spawn(InteractableBase interactable)
        {
            // Duplicates are ignored, and OnIconAdded fires only for a newly tracked item.
            if (!_spawned.Contains(interactable))
            {
                if (OnIconAdded != null) OnIconAdded();
                _spawned.Add(interactable);
            }
        }

        public void Disable(InteractableBase interactable)
        {
            if (_spawned.Contains(interactable))
            {
                if (interactable != null) interactable.UnHightlight();

                _spawned.Remove(interactable);
            }
        }


        void CheckColliders()
        {
            // Clearing the buffer keeps colliders from the previous frame from being read again,
            // since the non-allocating query writes only the slots it fills.
            for (int i = 0; i < _dirtyColliders.Length; i++)
            {
                _dirtyColliders[i] = null;
            }

            Physics.OverlapSphereNonAlloc(Center, Raduis, _dirtyColliders,
                1 << 29,
                QueryTriggerInteraction.Collide);

            _dirtyInteractables.Clear();
                
            foreach (var collider in _dirtyColliders)
            {
                if (collider == null) continue;
                
                // Reading IsActive on a state machine also runs its state selection.
                var objsInteractable = collider.GetComponentsInParent<InteractableBase>()
                    .Where(x => x != null && x.enabled && x.IsActive).ToArray();

                _dirtyInteractables.AddRange(objsInteractable);
            }



            /// <summary>
            /// All Where this collider is deactive.
            /// </summary>
            for (int i = _spawned.Count - 1; i >= 0; i--)
            {
                // Iterates backward because Disable removes from _spawned during the loop; an item
                // is dropped when out of range, inactive, or its GameObject is inactive in the
                // hierarchy.
                if (!IsNear(_spawned[i]) ||
                    !_spawned[i].IsActive ||
                    !_spawned[i].gameObject.activeInHierarchy)
                    Disable(_spawned[i]);
            }


            /// <summary>
            /// All Where this collider is now active.
            /// </summary>
            for (int i = 0; i < _dirtyInteractables.Count; i++)
            {
                    if (IsNear(_dirtyInteractables[i]))  Spawn(_dirtyInteractables[i]);
            }
        }


        public bool IsNear(InteractableBase interactable)
        {
            if (interactable == null) return false;
            // Measures from the interactable's transform position, not its collider, and the range
            // is inclusive.
            return (Vector3.Distance(interactable.transform.position, WorldPosition) <= InteractRange);
        }

        void OnDrawGizmos()
        {
            Gizmos.color = Color.green / 2;
            Gizmos.DrawWireSphere(Center, Raduis);
        }
    }
}
