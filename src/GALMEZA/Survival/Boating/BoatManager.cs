using GALMEZA.Portable.Singletons;
using GALMEZA.Survival.Interact;
using UnityEngine;

namespace GALMEZA.Survival.Boating
{
    /// <summary>
    /// Knows the boat the player is aboard; boatController is null while the player is on no boat.
    /// </summary>
    public class BoatManager : SingletonMonoBehaviour<BoatManager>
    {
        public BoatController boatController;

        private void OnEnable()
        {
            BoatController.OnSetActive += ListenBoat;
        }

        private void OnDisable()
        {
            BoatController.OnSetActive -= ListenBoat;
        }

        /// <summary>
        /// Every boat reports each frame whether someone is aboard; only the current boat can
        /// clear the reference.
        /// </summary>
        private void ListenBoat(BoatController boat, bool isAboard)
        {
            if (isAboard && boatController != boat)
            {
                Debug.Log("[BoatManager] Aboard " + boat.name);
                boatController = boat;
            }
            else if (!isAboard && boatController == boat)
            {
                Debug.Log("[BoatManager] Left " + boat.name);
                boatController = null;
            }
        }
    }
}
