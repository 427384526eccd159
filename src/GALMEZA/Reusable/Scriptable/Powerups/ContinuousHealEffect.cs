/*
 * Heals a target's IHealth evenly over a fixed duration as a continuous effect. ApplyTo finds the
 * IHealth component. Execute adds a per-frame slice of _totalHeal and counts ExecutionTime down,
 * and IsComplete is true once it reaches zero. Revert refills the countdown with the full _time.
 */
using GALMEZA.Interfaces.Survival;
using UnityEngine;

namespace GALMEZA.Reusable.Scriptable.Powerups
{
    [CreateAssetMenu(menuName = "ScriptableObjects/Effects/Heal Up")]
    public class ContinuousHealEffect : SimpleContiniousEffect {
        [SerializeField] private float _totalHeal = 0;
        [SerializeField] private float _time = 0;
        private IHealth _effected;
        [SerializeField] private float _executionTime = 0;
        public override void ApplyTo(GameObject go)
        {
            
            base.ApplyTo(go);
            // Execute dereferences this without a check, so the target object needs an IHealth
            // component.
            _effected = go.GetComponent<IHealth>();
        }

        public override void Revert()
        {
            base.Revert();
            ExecutionTime = _time;
        }
        public override void Exit()
        {
            
        }

     
        public override void Execute()
        {
            // Each frame heals its share of the full duration; with 100 total over 10 seconds, a
            // 0.1 s frame heals 1.
            _effected.Health.CurrentValue += (_totalHeal) * Time.deltaTime / _time;
            ExecutionTime -= Time.deltaTime;
        }
        
        public float ExecutionTime
        {
            get => _executionTime;
            set => _executionTime = value;
        }

        /// <summary>
        /// Checking for zero or less rather than exactly zero ends the effect even when the last
        /// frame's deltaTime overshoots the remaining time.
        /// </summary>
        public override bool IsComplete => ExecutionTime <= 0;
    }

    
    
}
