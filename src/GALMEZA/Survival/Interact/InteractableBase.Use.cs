using System;
using UnityEngine;

namespace GALMEZA.Survival.Interact
{
    public partial class InteractableBase
    {
        /// <summary>
        /// The action the player triggers; the base object does nothing.
        /// </summary>
        public virtual void Use()
        {
            Debug.LogWarning("[InteractableBase] Use is not implemented on " + gameObject.name);
        }

        /// <summary>
        /// Orders interactables by instance id, so only the same component compares as 0; null
        /// sorts first.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj == null)
            {
                return 1;
            }
            var other = obj as InteractableBase;
            if (other == null)
            {
                throw new ArgumentException("[InteractableBase] Cannot compare with " + obj.GetType().Name);
            }
            return GetInstanceID().CompareTo(other.GetInstanceID());
        }
    }
}
