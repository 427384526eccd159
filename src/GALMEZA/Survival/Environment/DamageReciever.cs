/*
 * Takes hits on an object. Damage passes through the armour, comes off Health, and raises an event
 * for the hit; when health reaches zero or below, it also raises one for death.
 */
using GALMEZA.Interfaces.Survival;
using GALMEZA.Reusable;
using GALMEZA.Survival.Enums;
using System;
using UnityEngine;
using System.Linq;

namespace GALMEZA.Survival.Environment {

    public class DamageReciever : MonoBehaviour, IDamageReciever , IHealth {

        public IArmourComplex Armour;

        [UnityEngine.SerializeField]
        protected RangedFloatValue _health = new RangedFloatValue(0, 0, -1);
        private Collider _rigidCollider;

        /// <summary>
        /// Caches the first non-trigger collider among the children, inactive ones included. If
        /// there is none, the search runs again on every access.
        /// </summary>
        public Collider RigidCollider {
            get {
                if(!_rigidCollider) {
                    _rigidCollider = GetComponentsInChildren<Collider>(true).FirstOrDefault(x => x.isTrigger == false);
                }
                return _rigidCollider;
            }
        }
        public RangedFloatValue Health {
            get {
                return _health;
            }
            set {
                _health = value;
            }
        }

        public event Action<Transform, float, float, float> OnDamageRecived;

        public event Action<Transform> OnDie;

        /// <summary>
        /// Armour must be assigned before the first hit. With the base IsHitable, calls return
        /// early once health is at or below zero, so OnDie comes only from the hit that crosses
        /// zero. The damage event gets the reduced amount first, then the raw one.
        /// </summary>
        public void GetDamage(float damage, float defensePenetration, Transform sender = null, Collider hitCollider = null) {

            if(!IsHitable) {
                return;
            }

            float reduceDamage = Armour.ReduceDamage(damage, defensePenetration);

            Health.CurrentValue -= reduceDamage;

            OnDamageRecived?.Invoke(sender, reduceDamage, damage, defensePenetration);

            if(Health.CurrentValue > 0) {
                return;
            }
            OnDie?.Invoke(sender);
        }

        public virtual bool IsHitable {
            get {
                return Health.CurrentValue > 0;
            }
        }
    }
}
