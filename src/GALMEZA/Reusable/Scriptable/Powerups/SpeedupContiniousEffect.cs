using GALMEZA.Interfaces.Survival;
using UnityEngine;

namespace GALMEZA.Reusable.Scriptable.Powerups
{
    /// <summary>
    /// Multiplies the target's speed by SpeedFactor.
    /// </summary>
    public class SpeedupContiniousEffect : SimpleContiniousEffect
    {
        public float SpeedFactor;

        private ISpeed _speedImplementation;

        /// <summary>
        /// Registers with GameEffectsManager; the base ApplyTo reverts an earlier application first.
        /// </summary>
        public override void ApplyTo(GameObject go)
        {
            base.ApplyTo(go);
            _speedImplementation = go.GetComponent<ISpeed>();
            if (_speedImplementation != null)
            {
                // Example: speed 5 with factor 1.5 becomes 7.5, however often it is applied.
                _speedImplementation.Speed.CurrentValue *= this.SpeedFactor;
            }
        }

        public override void Revert()
        {
            if (_speedImplementation != null)
            {
                _speedImplementation.Speed.CurrentValue /= this.SpeedFactor;
                _speedImplementation = null;
            }
        }
    }
}
