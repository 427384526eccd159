using UnityEngine;

namespace GALMEZA.Interfaces.Survival
{
    /// <summary>
    /// Something that can be hit.
    /// </summary>
    public interface IDamageReciever
    {
        bool IsHitable { get; }

        void GetDamage(float damage, float defensePenetration, Transform sender = null, Collider hitCollider = null);
    }
}
