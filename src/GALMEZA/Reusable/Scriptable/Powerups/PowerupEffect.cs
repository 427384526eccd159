/*
 * Base asset type for powerups: apply one to a game object, and revert it later.
 */
using UnityEngine;

namespace GALMEZA.Reusable.Scriptable.Powerups
{
    public abstract class PowerupEffect : ScriptableObject
    {
        public abstract void ApplyTo(GameObject go);

        public abstract void Revert();
    }
}
