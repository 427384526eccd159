/*
 * Holds the running continuous effects and drives them once per frame. Effects enter through
 * AddEffect, which rejects duplicates by instance id. Each Update calls Execute on each effect.
 * Any effect whose IsComplete is then true gets Exit and a completion notification, and is queued
 * for removal. Removal happens after the loop, so the list is not changed while it is being
 * indexed. Each removal also raises OnRemoveEffect. Listeners attach to the public delegate
 * fields, and each raise method checks for null before invoking.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GALMEZA.Portable.Singletons;

namespace GALMEZA.Reusable.Scriptable.Powerups
{
    public class GameEffectsManager : AutoSingletonMonoBehaviour<GameEffectsManager>
    {
        public Action<SimpleContiniousEffect> OnAddEffect;

        public Action<SimpleContiniousEffect> OnRemoveEffect;

        public Action<SimpleContiniousEffect> OnEffectUpdate;

        public Action<SimpleContiniousEffect> OnCompleteEffect;

        [SerializeField]
        private List<SimpleContiniousEffect> _effects = new List<SimpleContiniousEffect>();
        /// <summary>
        /// Scratch list that is filled during a frame and cleared once its effects have been
        /// removed.
        /// </summary>
        private List<SimpleContiniousEffect> _listToRemove = new List<SimpleContiniousEffect>();

        private void Update()
        {
            UpdateEffects();
        }

        private void UpdateEffects()
        {
            // Count is re-read on every pass, so an effect added during Execute still runs in the
            // same frame.
            for (int i = 0; i < _effects.Count; i++)
            {
                _effects[i].Execute();
                if (_effects[i].IsComplete)
                {
                    _effects[i].Exit();
                    RaiseOnCompleteEffect(_effects[i]);
                    _listToRemove.Add(_effects[i]);
                }
            }
            RemoveCompletedEffects();
        }

        /// <summary>
        /// A duplicate is ignored without raising any event.
        /// </summary>
        public void AddEffect(SimpleContiniousEffect effect)
        {
            if (!IsAlreadyAdded(effect, effect.GetInstanceID()))
            {
                _effects.Add(effect);
                RaiseOnAddEffect(effect);
            }
        }

        public void RemoveEffect(SimpleContiniousEffect effect)
        {
            _effects.Remove(effect);
            // This event fires whether or not the effect was in the list, because the result of
            // Remove is not checked.
            RaiseOnRemoveEffect(effect);
        }

        /// <summary>
        /// With no filter, the live list itself is returned, so changes a caller makes to it change
        /// this manager. With a filter, a new list is returned.
        /// </summary>
        public List<SimpleContiniousEffect> GetEffects(Func<SimpleContiniousEffect, bool> compareFunc = null)
        {
            if(compareFunc == null)
            {
                return _effects;
            }
            return _effects.Where(compareFunc).ToList();
        }
        public SimpleContiniousEffect GetEffect(Func<SimpleContiniousEffect, bool> compareFunc)
        {
            return _effects.FirstOrDefault(compareFunc);
        }

        private void RemoveCompletedEffects()
        {
            if (_listToRemove.Count == 0)
            {
                return;
            }
            foreach (var t in _listToRemove)
            {
                RemoveEffect(t);
            }
            _listToRemove.Clear();
        }

        /// <summary>
        /// Only the instance id is compared, so an asset counts as added no matter how many times
        /// ApplyTo runs.
        /// </summary>
        public bool IsAlreadyAdded(SimpleContiniousEffect effectType, int instanceID)
        {
            return _effects.Exists((SimpleContiniousEffect eff) => eff.GetInstanceID() == instanceID);
        }

        private void RaiseOnAddEffect(SimpleContiniousEffect effect)
        {
            if (this.OnAddEffect != null)
            {
                this.OnAddEffect(effect);
            }
        }

        private void RaiseOnRemoveEffect(SimpleContiniousEffect effect)
        {
            if (this.OnRemoveEffect != null)
            {
                this.OnRemoveEffect(effect);
            }
        }

        private void RaiseOnCompleteEffect(SimpleContiniousEffect effect)
        {
            if (this.OnCompleteEffect != null)
            {
                this.OnCompleteEffect(effect);
            }
        }
    }
}
