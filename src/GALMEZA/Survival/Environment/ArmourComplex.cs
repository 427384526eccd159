/*
 * Turns raw damage into damage after armour, using the defence and flat absorption taken from the
 * entity's Balance.
 */
using System;

namespace GALMEZA.Survival.Environment {

    [Serializable]
    public class ArmourComplex : IArmourComplex {

        public EnvironmentObject _entity;

        public ArmourComplex(EnvironmentObject entity) {
            _entity = entity;
        }
        public EnvironmentObject Entity {
            get {
                if(_entity == null) {
                    UnityEngine.Debug.LogWarning("Entity Null");
                }
                return this._entity;
            }
        }

        /// <summary>
        /// Penetration -1 passes damage through unchanged, and 0 blocks it. Otherwise penetration
        /// is floored to whole hundreds. With penetration 150 and defence 200, the threshold is 100
        /// and the factor is (150-100)/(200-100) = 0.5, so 40 damage with absorption 5 gives 15.
        /// Defence at or below the threshold gives a factor of 1, and the result is clamped between
        /// 0 and the raw damage.
        /// </summary>
        public virtual float ReduceDamage(float damage, float armourPenetration) {

            //Unlimited armourPenetraation
            if(armourPenetration == -1) {
                return damage;
            }

            if(armourPenetration == 0) {
                return 0;
            }

            float level = UnityEngine.Mathf.Floor(armourPenetration / 100);
            float probability_difference = level * 100;

            float armourPenetrationByProbability = Entity.Balance.Defence <= probability_difference ? 1 : (armourPenetration - probability_difference) / (Entity.Balance.Defence - probability_difference);
            float resultDamage = UnityEngine.Mathf.Clamp(UnityEngine.Mathf.Clamp01(armourPenetrationByProbability) * damage - Entity.Balance.DamageAbsorption, 0, damage);

            return resultDamage;
        }


    }
}
