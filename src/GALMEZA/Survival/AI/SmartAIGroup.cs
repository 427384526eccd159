/*
 * Spawns a small pack of pooled creatures around this object, elects a hittable member as leader,
 * and saves or restores the pack through the game database. Awake spawns the pack before OnEnable
 * loads, so the load can destroy spawned members that are still waiting to respawn or were already
 * tamed. Member ids are derived from the group's InstanceSave id, and save rows point back to the
 * group through GroupInstanceId. LateUpdate drops destroyed members and elects a new leader when
 * the current one is gone or inactive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GALMEZA.Patterns;
using GALMEZA.Portable;
using GALMEZA.Portable.Pool;
using GALMEZA.Portable.Singletons;
using GALMEZA.Reusable;
using GALMEZA.Survival;
using GALMEZA.Survival.DataBase;
using GALMEZA.Survival.SaveLoadModule;
using SQLite4Unity3d;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.Serialization;

namespace GALMEZA.Survival.AI {
    public class SmartAIGroup : MonoBehaviour {
        public int MaxActiveAIs = 3;
        public List<SmartAI> ActiveAIs = new List<SmartAI>();
        public GameObject[] possibleCreeps;

        [SerializeField]
        private GameObject _currentAI;
        /// <summary>
        /// Picks a prefab from possibleCreeps on the first read and keeps it, so every later spawn
        /// by this group uses the same kind of creature.
        /// </summary>
        public GameObject CurrentAI
        {
            get
            {
                if (_currentAI == null)
                {
                    _currentAI = possibleCreeps.PeekRandom();
                }
                return _currentAI;
            }
        }
        [SerializeField]
        private InstanceSave _instanceSave;
        [SerializeField]
        public InstanceSave InstanceSave
        {
            get
            {
                return _instanceSave;
            }
        }

        public RangedFloatValue PatrolDistanceFactor = new RangedFloatValue(0, 2, 1);
        private SmartAI _leaderAI;

        private void Awake() {
            Init();
        }

        /// <summary>
        /// Without an InstanceSave nothing is spawned, since member ids and save rows are all keyed
        /// off its HandlerId.
        /// </summary>
        private void Init() {
            if (!_instanceSave) {
                Debug.LogWarning("Cant Spawn Creeps. No Instance SaveGameFiles.");
                return;
            }

            SpawnAi(CurrentAI);
            ChooseLeader();
        }
        private void OnEnable()
        {
            SaveController.OnSave += OnSaveHandler;
            OnLoadHandler(SaveController.GlobalSaveId);
        }

        private void OnDisable()
        {
            SaveController.OnSave -= OnSaveHandler;
        }

        private void LateUpdate() {
            // Destroyed members compare equal to null in Unity, so they are purged here, including
            // those destroyed by the load.
            ActiveAIs.RemoveAll(x => x == null);
            if (!_leaderAI || !_leaderAI.gameObject.activeInHierarchy) {
                ChooseLeader();
            }
        }
        public SmartAI LeaderAI
        {
            get
            {
                // The SmartAI component is looked up once per leader and cached; setting Leader
                // clears the cache so the next read fetches it again.
                if (!_leaderAI && Leader)
                {
                    _leaderAI = Leader.GetComponent<SmartAI>();
                }
                return _leaderAI;
            }
        }
        [SerializeField]
        private Transform _leader;
        public Transform Leader {
            get {
                // Reading Leader with none set triggers an election, so it can still return null
                // when no member is hittable.
                if (_leader == null) {
                    ChooseLeader();
                }
                return _leader;
            }
            protected set {
                _leaderAI = null;
                _leader = value;
            }
        }
        public void ChooseLeader() {
            // An existing leader is kept while it is active; an inactive or destroyed one is
            // cleared and a new leader is elected.
            if (_leader != null && _leader.gameObject.activeInHierarchy)
                return;
            _leader = null;
            _leaderAI = ActiveAIs.FirstOrDefault(x => x.DamageReciever.IsHitable);
            if (_leaderAI == null)
                return;

            _leader = _leaderAI.transform;
        }
        /// <summary>
        /// Lets an outside transform lead the group; ChooseLeader keeps it for as long as it stays
        /// active.
        /// </summary>
        public void SetLeader(Transform leader) {
            _leaderAI = null;
            Leader = leader;
        }

        public void SpawnAi(GameObject prefab) {
            // Random.Range with ints excludes the upper bound, so with MaxActiveAIs at 3 this
            // draws 1, 2 or 3 creatures.
            var countSpawnAI = UnityEngine.Random.Range(1, MaxActiveAIs + 1);
            for (var i = 0; i < countSpawnAI; i++) {
                if (prefab == null) {
                    Debug.LogWarning("Missing prefab");
                    continue;
                }

                var position = transform.position;

                // Samples the navmesh within 5 units of a random point up to 2 units from the
                // group; if that fails, the creature spawns at the group's own position.
                if (NavMesh.SamplePosition(transform.position + UnityEngine.Random.insideUnitSphere * 2, out var hit, 5, 1)) {
                    position = hit.position;
                }

                // Slots past the current member count are filled from the pool; earlier slots
                // reuse existing members, which are reactivated and healed instead.
                if (i >= ActiveAIs.Count) {
                    var newSpawnAI = AutoSingletonMonoBehaviour<SmartPool>.Instance.Spawn(prefab, position, Quaternion.identity);
                    var ai = newSpawnAI.GetComponent<SmartAI>();
                    // Members take ids from the group's, so a load finds the same creature again.
                    ai.InstanceSave.HandlerId = InstanceSave.HandlerId + i + 1;
                    ai.transform.SetParent(transform);
                    AddMember(ai);
                    ai.DamageReciever.Health.CurrentValue = ai.DamageReciever.Health.MaxValue;
                    continue;
                }
                var currentAi = ActiveAIs[i];
                currentAi.SetActive(true);
                currentAi.DamageReciever.Health.CurrentValue = currentAi.DamageReciever.Health.MaxValue;
                currentAi.Group = this;
                currentAi.DamageReciever.RigidCollider.enabled = true;
            }

            // Every member is moved, including existing members beyond this call's count, each to
            // its own freshly sampled navmesh point; a failed sample leaves that member where it
            // is and logs a warning.
            foreach (var ai in ActiveAIs) {
                if(NavMesh.SamplePosition(transform.position + UnityEngine.Random.insideUnitSphere * 2, out var hit, 5, 1)) {
                    ai.transform.position = hit.position;
                    continue;
                }

                Debug.LogWarning("NavMeshHit");
            }
        }
        /// <summary>
        /// A duplicate add only logs a warning and then carries on. Before linking, the member is
        /// removed from whichever group it points to.
        /// </summary>
        public void AddMember(SmartAI ai) {
            if (!ActiveAIs.Contains(ai)) {
                ActiveAIs.Add(ai);
            }
            else {
                Debug.LogWarning("[SmartAIGroup] Try To Add Existing!");
            }

            ai.SetActive(true);
            if (ai.Group) {
                ai.Group.RemoveMember(ai);
            }
            ai.Group = this;
            ai.DamageReciever.RigidCollider.enabled = true;
            ai.OnDieHandler += RemoveMember;
        }
        public void RemoveMember(SmartAI ai) {
            Debug.Log("[SmartAiGroup] RemoveMember");
            ActiveAIs.Remove(ai);
            ai.Group = null;
            ai.OnDieHandler -= RemoveMember;
        }
        public bool HasMember(SmartAI ai) {
            if (ai == null) {
                return false;
            }

            return ActiveAIs.Contains(ai);
        }

        private void OnSaveHandler (int id)
        {
            // Only hittable members are written, so a dead or unhittable member gets no new row
            // from this save.
            if (!InstanceSave) {
                return;
            }
            var smartAISaveDatas = new List<SmartAISaveData>();
            foreach (var smartAi in ActiveAIs)
            {
                if (!smartAi.DamageReciever.IsHitable)
                {
                    continue;
                }
                smartAISaveDatas.Add(new SmartAISaveData(smartAi));
            }

            DataBaseManager.GameDataBase.Write(smartAISaveDatas, true);
        }
        public void OnLoadHandler(int id)
        {
            if (InstanceSave == null)
            {
                return;
            }

            // Rows belong to this group when their GroupInstanceId equals its HandlerId; each row
            // is matched to a live member by that member's own HandlerId.
            var recs = DataBaseManager.GameDataBase.Table<SmartAISaveData>().Where(x=>x != null && x.GroupInstanceId == InstanceSave.HandlerId).ToArray();
            for (var i = 0;i<recs.Length;i++) {
                var smartAIInScene = ActiveAIs.FirstOrDefault(x=>x.InstanceSave.HandlerId == recs[i].HandlerId);
                if (smartAIInScene && !String.IsNullOrEmpty(recs[i].RespawnTime)) {
                    // Text written under another culture that does not parse reads as a time
                    // already passed.
                    DateTime nextRespawnTime = recs[i].RespawnTime.ToDateTime();
                    // With a respawn time of 12:00, a load at 11:30 or at exactly 12:00 destroys
                    // the member, while a load at 12:01 keeps it.
                    if (DateTime.Compare(TimeManager.CurrentDateTime, nextRespawnTime) <= 0) { //RespawnTime Not Passed -> Kill
                        // Destroy takes effect at the end of the frame, so the member stays in
                        // ActiveAIs until LateUpdate purges it.
                        Destroy(smartAIInScene.gameObject);
                    }
                }
            }
            // A member the player has tamed has left the group for good: the tamed one is loaded
            // under its id.
            var tamed = DataBaseManager.GameDataBase.Table<Tame.TamedAnimalSaveData>();
            foreach (var member in ActiveAIs.Where(x => tamed.Any(t => t.HandlerId == x.InstanceSave.HandlerId)).ToArray()) {
                Destroy(member.gameObject);
            }
        }
    }
}
