/*
 * Chooses the enemy a creature targets. A coroutine started in Start runs every half second and
 * seeds the enemy list with recent attackers. A single creature, a leader, or a member of a group
 * without a leader AI then adds nearby objects filtered by EnemyesClearing and targets the closest
 * hittable one, while other group members copy their leader's target. Damage reports go to the
 * leader's module when there is one, and attackers are forgotten 15 seconds after the latest hit.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GALMEZA.Patterns;
using GALMEZA.Portable;
using GALMEZA.Survival.Environment;
using UnityEngine;

namespace GALMEZA.Survival.AI
{
    [RequireComponent(typeof(SmartAI))]
    public class SmartAITargetModule : MonoBehaviour {
        public SmartAI _entity;
        public EnvironmentObject TargetObject;
        private IEnumerator _findEnemyes;
        [Header("Default Smart Ai")]
        [Space(10)]
        [SerializeField]
        private List<EnvironmentObject> _enemies = new List<EnvironmentObject>();
        /// <summary>
        /// Yield instructions are cached and reused rather than allocated on each wait.
        /// </summary>
        private readonly WaitForSeconds _enemiesFindWait = new WaitForSeconds(0.5f);
        [SerializeField]
        private List<EnvironmentObject> _damageEnemies = new List<EnvironmentObject>();
        private WaitForSeconds _clearWait = new WaitForSeconds(15);
        public bool DebugClearing;
        private IEnumerator _clearAttaingEnemies;

        public SmartAI Entity
        {
            get
            {
                if (_entity == null)
                {
                    _entity = GetComponent<SmartAI>();
                }
                return _entity;
            }
            set
            {
                _entity = value;
            }
        }

        private void Reset() { }
        private void Start() {
            StartFinding();
        }

        [ContextMenu("StartFinding")]
        public void StartFinding() {
            // Stopping the previous loop keeps a single search running when StartFinding is called
            // again from the context menu.
            if (_findEnemyes != null) {
                StopCoroutine(_findEnemyes);
            }
            _findEnemyes = FindEnemyes();
            StartCoroutine(_findEnemyes);
        }
        /// <summary>
        /// Clears every list and the target, whatever state is passed.
        /// </summary>
        public void SetActive(bool state) {
            _enemies.Clear();
            _damageEnemies.Clear();
            TargetObject = null;
        }

        IEnumerator FindEnemyes() {
            while (true)
            {
                yield return _enemiesFindWait;
                _enemies.Clear();
                // Attackers from the last 15 seconds are always candidates, even when they are
                // outside the reaction radius.
                _enemies.AddRange(_damageEnemies);

                if (Entity.IsSingleOrLeader() || !Entity.Group.LeaderAI) {
                    // Without an EnvironmentManager the previous target is kept.
                    if (SingletonMono<EnvironmentManager>.Instance) {
                        EnemyesClearing(SingletonMono<EnvironmentManager>.Instance.GetEnvironment(Entity.SelfTransform, Entity.Data.ReactionRadius));
                        TargetObject = Entity.transform.position.Closest(_enemies.Where(x => x.DamageReciever.IsHitable).ToArray());
                    }
                }
                else
                {
                    // Followers ignore their own list and mirror the leader's current target.
                    TargetObject = Entity.Group.LeaderAI.Target.TargetObject;
                }
            }
        }

        public void EnemyesClearing(List<EnvironmentObject> enemyesDirty) {

            for (var i = 0;i< enemyesDirty.Count;i++) {
                // Each entry is resolved to the EnvironmentObject on its own GameObject or its
                // nearest parent; an entry where none is found is skipped.
                EnvironmentObject enemy = enemyesDirty[i].GetComponentInParent<EnvironmentObject>();
                if (enemy == null)
                {
                    if (DebugClearing)
                    {
                        Debug.Log("EnvironmentObject == null " + enemyesDirty[i].gameObject);
                    }
                    continue;
                }

                // A FoodChain of -1 excludes the object from targeting.
                if (enemy.Balance.FoodChain == -1) {
                    continue;
                }

                if (Entity.Group)
                {
                    // Objects that are not SmartAI cast to null and HasMember returns false for
                    // them, so only the leader check below can exclude them.
                    if (Entity.Group.HasMember(enemy as SmartAI))
                    {
                        if (DebugClearing)
                        {
                            Debug.Log("HasMember!");
                        }
                        continue;
                    }

                    if (Entity.Group.Leader == enemy.transform)
                    {
                        if (DebugClearing)
                        {
                            Debug.Log("Leader!");
                        }
                        continue;
                    }
                }

                // The creature itself is never added.
                if (enemy.transform != null && enemy.transform == transform) {
                    if (DebugClearing)
                    {
                        Debug.Log("Transform " + enemyesDirty[i].gameObject);
                    }
                } else
                    _enemies.Add(enemy);
            }
        }
        public void AddDamageEnemy(EnvironmentObject eo) {
            // The leader is never recorded as an attacker and a repeat attacker is not added
            // twice, but every call restarts the 15-second timer: hits at 0 s and 10 s clear the
            // list at 25 s.
            if (!_damageEnemies.Contains(eo) && !Entity.CompareLeader(eo.transform)) {
                _damageEnemies.Add(eo);
                _enemies.Add(eo);
            }
            if (_clearAttaingEnemies != null) {
                StopCoroutine(_clearAttaingEnemies);
            }

            _clearAttaingEnemies = ClearAttaingEnemies();
            StartCoroutine(_clearAttaingEnemies);
           
        }

        public void AddEnemyByDamage(EnvironmentObject eo) {
            if (eo == null) {
                return;
            }

            if (eo == this) {
                return;
            }

            if (!gameObject.activeInHierarchy)
            {
                return;
            }

            switch (Entity.State)
            {
                // A group member hands the attacker to its leader's module, which routes it again
                // by its own state.
                case SmartAI.SmartAiState.GroupPart:
                    if (Entity.Group.LeaderAI) {
                        Entity.Group.LeaderAI.Target.AddEnemyByDamage(eo);
                    }
                    else
                        AddDamageEnemy(eo);
                    break;
                case SmartAI.SmartAiState.Single:
                case SmartAI.SmartAiState.GroupLeader:
                    AddDamageEnemy(eo);
                    break;
                // An undefined state drops the report after a warning.
                case SmartAI.SmartAiState.Undefined:
                default:
                    Debug.LogWarning("Entity.State Warning");
                    break;
            }
        }

        private IEnumerator ClearAttaingEnemies() {
            yield return _clearWait;
            // Only the attacker list is cleared; the combined list is rebuilt on the next search
            // tick.
            _damageEnemies.Clear();
        }


    }
}
