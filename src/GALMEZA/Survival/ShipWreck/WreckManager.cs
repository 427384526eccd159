/*
 * Tracks which ship wrecks are active on the global map. On player start, Initialize resets every
 * GameTimeEvent and every generator, then asks each event to check its timer. The events call back
 * AddEvent or RemoveEvent, which fill and empty the Active map keyed by event key. The same check
 * runs whenever the global map is shown, and on save each generator is saved if active or deleted
 * otherwise.
 */
using System.Collections.Generic;
using UnityEngine;
using GALMEZA.Portable.Singletons;
using GALMEZA.Survival;
using GALMEZA.Survival.Boating.GlobalMap;
using GALMEZA.Survival.SaveLoadModule;
using GALMEZA.Survival.Person;

namespace GALMEZA.Survival.ShipWreck
{
    public class WreckManager : MonoBehaviour
    {
        public ShipWreckGenerator[] Awalible;

        public GameTimeEvent[] AllEvents;

        /// <summary>
        /// Maps an event key to the generator shown for it, with one generator per key.
        /// </summary>
        public Dictionary<string, ShipWreckGenerator> Active = new Dictionary<string, ShipWreckGenerator>();

        public const int WRECK_SECONDS_LENGTH = 3600;
        public const int WRECK_MINUTES_LENGTH = 60;
        public const string WRECK_KEY = "WRECK_INSTANCE";

        /// <summary>
        /// OnDisable removes these subscriptions, so a disabled manager stops reacting.
        /// </summary>
        public void OnEnable()
        {
            GlobalMapController.OnGlobalMapSetActive += ListenSetActive;
            PlayerStats.OnPlayerStart += Initialize;
            SaveController.OnSave += Save;
        }

        private void OnDisable()
        {
            GlobalMapController.OnGlobalMapSetActive -= ListenSetActive;
            PlayerStats.OnPlayerStart -= Initialize;
            SaveController.OnSave -= Save;
        }

        [ContextMenu("Initialize")]
        public void Initialize()
        {
            if (Active == null)
                Active = new Dictionary<string, ShipWreckGenerator>();
            foreach (var item in AllEvents)
            {
                item.Initialize();
            }
            foreach (var gen in Awalible)
                gen.Initialize();
            // Runs the active check at once instead of waiting for the map to open.
            ListenSetActive(true);

        }

        private void ListenSetActive(bool state)
        {
            // Hiding the map does nothing; only showing it re-checks the events.
            if( state)
                foreach (var item in AllEvents)
                    item.CheckIsActive(this);
        }

        public void AddEvent(string Key, ShipWreckGenerator gen)
        {
            // A key that is already active is ignored. The generator picked for a later check is
            // discarded, and the info panel and camera focus are not moved again.
            if (!Active.ContainsKey(Key))
            {
                SingletonMonoBehaviour<GlobalMapController>.Instance.infoPanel.SetInfo(gen.info);
                SingletonMonoBehaviour<GlobalMapController>.Instance._LookController.SetFocus(gen.transform.position);

                Debug.Log("[WreckManager] SetActive true" + Key);
                // SetActive(true) runs only when Load returns false, so a generator restored from
                // saved state is not activated a second time here.
                if(!gen.Load())
                    gen.SetActive(true);

                Active.Add(Key, gen);
            }
        }

        public void RemoveEvent(string Key)
        {
            if (Active.ContainsKey(Key))
            {
                Debug.Log("[WreckManager] SetActive false" + Key);
                Active[Key].SetActive(false);
                Active.Remove(Key);
            }
        }

        private void Update()
        {
            foreach (var item in AllEvents)
            {
                if(Active.ContainsKey(item.EVENT_KEY))
                {
                }
            }
        }

        void Save(int i)
        {
            foreach (var item in Awalible)
            {
                // Generators that are not in Active have their saved state deleted.
                if (Active.ContainsValue(item))
                    item.Save();
                else item.Delete();
            }
        }
    }
}
