/*
 * Holds the scene's game events and a list of active ones, and listens to the global map's
 * visibility signal while enabled; the handler's body is empty.
 */
using GALMEZA.Survival.Boating.GlobalMap;
using System.Collections.Generic;
using UnityEngine;

namespace GALMEZA.Survival.Events
{
    public class GameEventsManager : MonoBehaviour
    {
        public SimpleGameEvent[] array;

        public List<SimpleGameEvent> _ActiveEvents;

        private void OnEnable()
        {
            GlobalMapController.OnGlobalMapSetActive += GlobalMap;
        }

        private void OnDisable()
        {
            GlobalMapController.OnGlobalMapSetActive -= GlobalMap;
        }

        private void GlobalMap(bool state)
        {

        }
    }
}
