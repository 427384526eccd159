using UnityEngine;

namespace GALMEZA.Survival.Person
{
    /// <summary>
    /// Base of anything that can be sent to a point in the world.
    /// </summary>
    public abstract class MoveController : MonoBehaviour
    {
        public abstract void MoveTo(Vector3 worldPosition);
    }
}
