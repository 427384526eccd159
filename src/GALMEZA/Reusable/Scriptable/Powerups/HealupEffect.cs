/*
 * One-shot powerup that adds HealValue to the health of any object exposing IHealth. It is never
 * registered with GameEffectsManager, and Revert does nothing, so the heal is not undone.
 */
using UnityEngine;

namespace GALMEZA.Reusable.Scriptable.Powerups
{
    /// <summary>
    /// Добавляет жизни.
    /// </summary>
    public class HealupEffect : PowerupEffect
    {
        public float HealValue;

        public override void ApplyTo(GameObject go)
        {
            // Objects without IHealth are left unchanged.
            var healthImp = go.GetComponent<GALMEZA.Interfaces.Survival.IHealth>();
            if (healthImp != null)
            {
                healthImp.Health.CurrentValue += this.HealValue;
            }
        }

        public override void Revert()
        {
        }
    }
}
