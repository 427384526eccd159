/*
 * Turns screen clicks into timed interactions. A click becomes a ray from the main camera against
 * layer 29, as long as the trigger's interact range. The first hit with an active interactable in
 * its parents starts a coroutine that waits the item's interact time while reporting progress,
 * then calls Use if the player is still near. Only one interaction runs at a time, held in a
 * static field that blocks new clicks until it finishes or a direct Interact call replaces it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GALMEZA.Patterns;
using GALMEZA.Portable;
using GALMEZA.Portable.Pool;
using GALMEZA.Portable.Singletons;
using GALMEZA.Portable.UI.Modules;
using GALMEZA.Survival.DataBase.GameClasses;
using GALMEZA.Survival.Person.Equip;
using UnityEngine;
using UnityEngine.Profiling;

namespace GALMEZA.Survival.Interact
{
    public class ScreenUseController : SingletonMono<ScreenUseController>
    {

        private void Start()
        {
            // Overrides the trigger's default range of 2.5, which also sets the ray length for
            // clicks.
            if (InteractionTrigger.Instance) InteractionTrigger.Instance.InteractRange = 2f;
        }

        void OnEnable()
        {
            UserControl.OnClicked += OnClick;
        }


        void OnDisable()
        {
            UserControl.OnClicked -= OnClick;
        }


        public void OnClick(Vector3 pos)
        {
            // Clicks are ignored while an interaction runs; Interact and Use can still replace it.
            if (_pickup != null)
            {
                return;
            }

            if (!Camera.main)
            {
                Debug.Log("Cant attack. ");
                return;
            }

            var ray = Camera.main.ScreenPointToRay(pos);
            var hits = Physics.RaycastAll(
                ray, 
                InteractionTrigger.Instance.InteractRange,
                1 << 29);

            foreach (var hit in hits)
            {
                var interact = hit.collider.GetComponentInParent<InteractableBase>();
                if (interact == null) continue;

                if (!interact.IsActive) continue;

                Interact(interact);

                // Only the first usable hit in the returned array is interacted with.
                break;
            }
        }
        
        public void Use(InteractableBase interactable)
        {
            Interact(interactable);
        }

        public void Interact(InteractableBase obj)
        {
            // Stops the running interaction so the new one replaces it; the stopped coroutine
            // never reaches Use.
            if (_pickup != null)
            {
                Debug.Log("Interaction StopCoroutine pickup " + obj);
                StopCoroutine(_pickup);
                _pickup = null;
            }

          

            if (obj == null)
            {
                Debug.Log("Interaction All Item");
                return;
            }
            
            Debug.Log("[ScreenUseContoller] Interact " + obj + obj.IconName);
            _pickup = DelayedInteraction(obj);
            StartCoroutine(_pickup);
        }


       
        /// <summary>
        /// Return interactable object of current position.
        /// </summary>
        /// <param name="pos"></param>
        /// <returns></returns>
        public IInteractable CanInteract(Vector3 pos)
        {
            // Same search as OnClick, but it matches any IInteractable and only returns it,
            // starting nothing.
            if (!Camera.main) return null;
            
            var ray = Camera.main.ScreenPointToRay(pos);
            
            var hits = Physics.RaycastAll(
                ray, 
                InteractionTrigger.Instance.InteractRange,
                1 << 29);


            foreach (var hit in hits)
            {
                var interact = hit.collider.GetComponentInParent<IInteractable>();
               
                if (interact == null) continue;

                if (!interact.IsActive) continue;

                return interact;
            }

            return null;
        }

        

        public static event Action<float> OnUseProgress;

        static IEnumerator _pickup;


        //WorkingProgress for DROP DIGGING USE 


        static IEnumerator DelayedInteraction(InteractableBase interactable)
        {
            if (interactable == null) yield break;

            var timer = 0.0f;

            Debug.Log("Interaction Started " + interactable);

         
            // Adds the item to the trigger's tracked list, so it can become the closest item while
            // the timer runs even if the overlap query did not find it.
            InteractionTrigger.Instance.Spawn(interactable);

            var totalTime = interactable.InteractTime;

            // For DropBase items, an equipped supply with a positive InteractDiscrease scales the
            // time: 4 seconds with 0.5 become 2.
            if (interactable is DropBase && GALMEZA.Survival.Person.Equip.EquipController.Instance)
            {
                var supply = EquipController.Instance.GetEquipedSupply(null);
                          
                if (supply != null && supply.InteractDiscrease > 0) 
                    totalTime *= EquipController.Instance.GetEquipedSupply(null).InteractDiscrease;
            }
            
            // A zero time skips the loop and uses the item at once. Each pass yields a frame
            // first, stops early if the player left range, and reports elapsed over total, e.g. 1
            // of 2 seconds gives 0.5.
            while (timer < totalTime)
            {
                yield return null;
                if (!InteractionTrigger.Instance.IsNear(interactable))
                {
                    Debug.Log("[ScreenUseController] Interaction BREAK " + interactable);
                    break;
                }

                timer += Time.deltaTime;
                if (OnUseProgress != null) OnUseProgress(timer / totalTime);
            }

            /// <summary>
            /// Finally use it 
            /// </summary>
            if (InteractionTrigger.Instance.IsNear(interactable))
            {
                // Use runs only when still in range, so a loop that broke early ends without using
                // the item.
                interactable.Use();
            }

            // Clearing the static field lets OnClick accept clicks again.
            _pickup = null;
        }
    }
}
