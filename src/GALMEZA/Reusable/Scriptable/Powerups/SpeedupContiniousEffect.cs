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

        /// <summary>
        /// Does not call the base, so this effect is never registered with GameEffectsManager or
        /// saved.
        /// </summary>
        public override void ApplyTo(GameObject go)
        {
            var speedImplementation = go.GetComponent<ISpeed>();
            if (speedImplementation != null)
            {
                // Example: speed 5 with factor 1.5 becomes 7.5; a second application compounds it
                // to 11.25.
                speedImplementation.Speed.CurrentValue *= this.SpeedFactor;
            }
        }
    }
}
