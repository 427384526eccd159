/*
 * Keeps tamed creatures in a group that follows the player and stores each one as a
 * TamedAnimalSaveData record in the game database. Handlers are subscribed to static events in
 * OnEnable. A taming event adds the creature to the group, writes its record and fires a player
 * signal. A death removes the creature from the group and deletes its record. A save updates the
 * records of all active members. Loading a scene queries the records for that scene, spawns pooled
 * prefabs and re-tames them from their stored state. Unloading saves first, then despawns the
 * creatures belonging to that scene.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

using GALMEZA.Survival.DataBase;
using GALMEZA.Survival.DataBase.GameClasses;
using GALMEZA.Portable.Pool;
using Zenject;

namespace GALMEZA.Survival.AI.Tame {
	public class SmartAITameManager : MonoBehaviour
    {
        /// <summary>
        /// Prefabs that can be restored; Load matches them by game object name.
        /// </summary>
        [SerializeField]
        private SmartAI[] avalibleAnimals;
        [SerializeField]
        SmartAIGroup _tamedGroup;
        [Inject] private PlayerSignal _playerSignal;
        /// <summary>
        /// Resolved lazily: the serialized reference first, then a component on this object, and a
        /// new component is added as a last resort, so the getter always returns a group.
        /// </summary>
        [SerializeField]
        SmartAIGroup TamedGroup
        {
            get
            {
                if (_tamedGroup == null)
                {
                    _tamedGroup = GetComponent<SmartAIGroup>();
                }

                if (_tamedGroup == null)
                {
                    _tamedGroup = gameObject.AddComponent<SmartAIGroup>();
                }

                return _tamedGroup;
            }
        }

        /// <summary>
        /// Each subscription here is undone in OnDisable, so a disabled manager stops reacting to
        /// the static events.
        /// </summary>
        void OnEnable()
        {
            Survival.Person.PlayerStats.OnPlayerStart += OnPlayerStart;
            SeamlessWorld.LocationManager_v2.OnSceneLoaded += Load;
            SeamlessWorld.LocationManager_v2.OnSceneUnloaded += Unload;

            SmartAITame.OnTameThis += AddTame;
            FeedTameState.OnFeed += Feed;
            SaveLoadModule.SaveController.OnSave += Save;
        }
        void OnDisable()
        {
            Survival.Person.PlayerStats.OnPlayerStart -= OnPlayerStart;
            SeamlessWorld.LocationManager_v2.OnSceneLoaded -= Load;
            SeamlessWorld.LocationManager_v2.OnSceneUnloaded -= Unload;

            SmartAITame.OnTameThis -= AddTame;
            FeedTameState.OnFeed -= Feed;
            SaveLoadModule.SaveController.OnSave -= Save;
        }

        public void OnPlayerStart()
        {
            // The tamed group is given the player's transform as its leader.
            TamedGroup.SetLeader(Survival.Person.PlayerStats.Instance.transform);
            // Creatures are tamed in this scene, so their saved states are loaded with the player.
            Load(gameObject.scene.name);
        }

        public void AddTame(SmartAITame tame)
        {
            // The death handler later takes the creature out of the group and deletes its saved
            // record.
            tame.Entity.OnDieHandler += RemoveTame;
            TamedGroup.AddMember(tame.Entity);

            TamedAnimalSaveData tamedAnimalState = new TamedAnimalSaveData(tame);
            DataBaseManager.GameDataBase.WriteSingle(tamedAnimalState, true);
            // When nothing was injected, the signal is skipped.
            _playerSignal?.Fire(EventConstants.Player.TAME, tame.Entity.Balance.Id.ToString());
        }

        private void Feed(SmartAITame tame)
        {
            _playerSignal?.Fire(EventConstants.Player.FEED, tame.Entity.Balance.Id.ToString());
        }

        public void RemoveTame(SmartAI smartAi)
        {
            smartAi.OnDieHandler -= RemoveTame;
            TamedGroup.RemoveMember(smartAi);

            // A record built from the creature's tame component identifies which row to delete.
            TamedAnimalSaveData tamedAnimalState = new TamedAnimalSaveData(smartAi.SmartAiTame);
            DataBaseManager.GameDataBase.Delete(tamedAnimalState);
        }

        private void Save(int id)
        {
            // The database is begun only when CanBegin reports that it can be.
            if (DataBaseManager.GameDataBase.CanBegin)
            {
                DataBaseManager.GameDataBase.Begin();
            }

            // Takes a snapshot of every active group member as a save record.
            TamedAnimalSaveData[] collectionStates = TamedGroup.ActiveAIs.Select(x => new TamedAnimalSaveData(x._smartAiTame)).ToArray();
            
            // With no active members, nothing is written.
            if (collectionStates.Any() == false)
                return;

            DataBaseManager.GameDataBase.Update(collectionStates);
        }

        private void Load(string sceneName)
        {
           // Drops cached records so the scene query below reads current data.
           DataBaseManager.GameDataBase.DropCachedData<TamedAnimalSaveData>();
           var animalStates = DataBaseManager.GameDataBase.GetRecords<TamedAnimalSaveData, TamedAnimalSaveData>(x => x.Scene == sceneName);
           
           
            if (animalStates == null)
                return;

            foreach (TamedAnimalSaveData tamedAnimalState in animalStates)
            {
                Debug.Log("[SmartAITameManager] Load: " + tamedAnimalState.PrefabName + " " + sceneName);
                // The prefab is matched on the saved name up to the first space or '(', so
                // "Wolf(Clone)" finds "Wolf"; an unmatched name gives null and this line throws.
                GameObject animalInstance = SmartPool.Instance.Spawn(avalibleAnimals.FirstOrDefault(x => x.gameObject.name == tamedAnimalState.PrefabName.Split(' ', '(')[0]).gameObject);
               
                // Each spawned creature is re-tamed with its saved state.
                SmartAI smartAi = animalInstance.GetComponent<SmartAI>();
                smartAi.SmartAiTame.Tame(tamedAnimalState);
            }
        }

        private void Unload(string sceneName)
        {
            Debug.Log("[SmartAITameManager] Unload (sceneName : " + sceneName);

            // Saving before despawning stores the creatures' last state while they still exist.
            Save(SaveLoadModule.SaveController.GlobalSaveId);

            // Scene names are compared ignoring case under the current culture.
            List<SmartAI> found = TamedGroup.ActiveAIs.Where(x => string.Equals(x.InstanceSave.Scene, sceneName, System.StringComparison.CurrentCultureIgnoreCase)).ToList();
            foreach (var animal in found)
            {
                // The pooled copy may be reused, so its death no longer concerns this tame.
                animal.OnDieHandler -= RemoveTame;
                TamedGroup.RemoveMember(animal);
                SmartPool.Instance.Despawn(animal.gameObject);
            }
        }
	}
}
