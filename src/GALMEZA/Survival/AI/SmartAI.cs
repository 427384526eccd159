/*
 * Runs one AI creature by tying together balance data, NavMesh movement, a target module and a
 * behaviour component whose state machine advances from Update. Start builds the armour and
 * activates the parts through SetActive. For a creature outside a group, Start also reads the save
 * table and destroys the object if its respawn time has not yet come. On death it writes a new
 * respawn time and may award experience to the player; on damage it records the attacker as an
 * enemy and slows movement. State, ShouldAttack and IsPowerGreater are the queries the behaviour
 * states call each frame.
 */
using System;
using System.Linq;
using GALMEZA.Patterns;
using GALMEZA.Reusable.Scriptable;
using GALMEZA.Survival.AI.Tame;
using GALMEZA.Survival.DataBase;
using GALMEZA.Survival.Environment;
using GALMEZA.Survival.Person.Attack;
using GALMEZA.Survival.SaveLoadModule;
using UnityEngine;
using UnityEngine.AI;

namespace GALMEZA.Survival.AI
{
    [RequireComponent(typeof(Animator))]
    [RequireComponent(typeof(NavMeshAgent))]
    public class SmartAI : EnvironmentObject
    {
        #region REFS

        [Header("SmartAI")] private Animator _animator;


        private Transform _selfTransform;

        [SerializeField] public SimpleAudioEvent AttackSounds;

        #endregion

        [Header("Group")] public SmartAIGroup Group;

        /// <summary>
        /// Mirrors the last State reading for the inspector; the property recomputes it on every
        /// read.
        /// </summary>
        [SerializeField] private SmartAiState _state;

        #region Public vars

        [Header("Data")] public SmartAIData Data;

        [Header("Move")] public SmartAIMove Move;

        [Header("Tame")] public SmartAITame _smartAiTame;

        [Header("Behaviour")] public SmartAIBehaviourBase _Behaviour;


        [Header("InstanceSave")] [SerializeField]
        private InstanceSave _instanceSave;

        [Header("Target")] public SmartAITargetModule Target;

        #endregion Public vars

        #region EventHandlers

        public event Action<SmartAI> OnDieHandler;

        #endregion

        #region Public properties

        public Animator Animator
        {
            get
            {
                // Looked up among children the first time it is read.
                return _animator ?? (_animator = gameObject.GetComponentInChildren<Animator>());
            }
            set => _animator = value;
        }

        public Transform SelfTransform
        {
            get
            {
                if (_selfTransform == null)
                {
                    _selfTransform = transform;
                }

                return _selfTransform;
            }
            set => _selfTransform = value;
        }

        public SmartAiState State
        {
            get
            {
                // Checked in this order: with no group the creature is Single. Otherwise it is
                // GroupPart, unless the group's Leader is its own transform, which makes it
                // GroupLeader.
                if (IsSingleBehavior())
                {
                    _state = SmartAiState.Single;
                    return _state;
                }

                if (IsGroupPart())
                {
                    _state = SmartAiState.GroupPart;
                    return _state;
                }

                if (IsGroupLeader())
                {
                    _state = SmartAiState.GroupLeader;
                    return _state;
                }

                _state = SmartAiState.Undefined;
                return _state;
            }
        }

        /// <summary>
        /// True with no group, or when this creature's transform is the group's leader.
        /// </summary>
        public bool IsSingleOrLeader()
        {
            if (Group)
            {
                return Group.Leader == transform;
            }

            return true;
        }

        public bool IsSingleBehavior()
        {
            return !Group;
        }

        public bool IsGroupPart()
        {
            return Group && Group.Leader != transform;
        }

        public bool IsGroupLeader()
        {
            return CompareLeader(transform);
        }

        /// <summary>
        /// The parameter hides the component's own transform, so any transform can be tested
        /// against the leader. With no group the answer is false.
        /// </summary>
        public bool CompareLeader(Transform transform)
        {
            if (Group)
            {
                return Group.Leader == transform;
            }

            return false;
        }

        public SmartAITame SmartAiTame
        {
            get
            {
                if (_smartAiTame == null)
                {
                    _smartAiTame = GetComponent<SmartAITame>();
                }

                return _smartAiTame;
            }
            set => _smartAiTame = value;
        }

        [SerializeField]
        public InstanceSave InstanceSave
        {
            get
            {
                // Finds an InstanceSave on this object or adds one, so reading the property can
                // change the object.
                if (_instanceSave == null)
                {
                    _instanceSave = GetComponent<InstanceSave>();
                }

                if (_instanceSave == null)
                {
                    _instanceSave = gameObject.AddComponent<InstanceSave>();
                }

                return _instanceSave;
            }
        }

        public EnvironmentObject TargetObject => Target ? Target.TargetObject : null;

        public float AttackDistanceBonus
        {
            get
            {
                SmartAI smartAi = Target.TargetObject as SmartAI;
                // Adds this creature's NavMeshAgent radius to the target's when the target is also
                // a SmartAI. Centre-to-centre distances then allow for both bodies; radii 0.5 and
                // 0.7 give 1.2.
                return Move.NavAgent.radius + (smartAi ? smartAi.Move.NavAgent.radius : 0);
            }
        }


        #endregion Public properties

        public enum SmartAiState
        {
            Undefined,
            Single,
            GroupPart,
            GroupLeader
        }

        [ContextMenu("Initialize SaveGameFiles")]
        public new void Reset()
        {
            InstanceSave.InitializeEditor();
        }

        public void Start()
        {
            // Armour is built only when the serialized damage receiver is set.
            if (_damageReciever)
            {
                DamageReciever.Armour = new ArmourComplex(this);
            }

            SetActive(true);
            OnEnvironmentSetActive?.Invoke(this, true);

            // Only creatures outside a group read their save here.
            if (!Group)
            {
                LoadHandler();
            }
        }

        public void LoadHandler()
        {
            if (!InstanceSave)
            {
                return;
            }

            // Takes the first saved row whose HandlerId matches this instance's.
            var data =
                DataBaseManager.GameDataBase.Table<SmartAISaveData>()
                    .FirstOrDefault(save => save.HandlerId == InstanceSave.HandlerId);

            if (data == null)
            {
                return;
            }

            if (!string.IsNullOrEmpty(data.RespawnTime))
            {
                // Text written under another culture that does not parse reads as a time already
                // passed.
                var dateTime = data.RespawnTime.ToDateTime();
                // At or before the saved respawn time the creature is still dead, so its object is
                // destroyed.
                if (DateTime.Compare(TimeManager.CurrentDateTime, dateTime) <= 0)
                {
                    Destroy(gameObject);
                }
            }
        }

        #region LifeCycle

        protected override void OnEnable()
        {
            base.OnEnable();
        }


        protected override void OnDisable()
        {
            base.OnDisable();
        }

        private void Update()
        {
            // Without balance data no behaviour runs.
            if (Data == null)
            {
                return;
            }

            if (_Behaviour)
            {
                // Behaviour advances once per frame here; SetActive(false) disables this component
                // and so stops it.
                _Behaviour.UpdateStateMachine();
            }
        }

        #endregion LifeCycle

        #region Override behaviour

        protected override void ListenDamageRecived(Transform damager, float damageReduced, float damage,
            float penetration)
        {
            if (damager && Target)
            {
                // Hands the attacker's EnvironmentObject to the target module so that being hit
                // can make it the target.
                Target.AddEnemyByDamage(damager.GetComponent<EnvironmentObject>());
            }

            // Cuts speed by the share of max health taken. 50 reduced damage against 200 max
            // health gives factor 0.75, after which Move eases back to the former speed.
            Move.Slow(1 - damageReduced / DamageReciever.Health.MaxValue);
        }

        protected override void ListenDie(Transform killer)
        {
            if (InstanceSave)
            {
                // Respawn time is now plus Balance.RespawnTime seconds, stored as text for
                // LoadHandler to compare later.
                var saveData = new SmartAISaveData(this)
                {
                    RespawnTime = TimeManager.CurrentDateTime.AddSeconds(Balance.RespawnTime).ToString()
                };
                DataBaseManager.GameDataBase.WriteSingle(saveData, true);
            }

            // Experience is given only when the killer is the player's attack transform and a
            // listener exists.
            if (killer && PlayerAttack.Instance &&
                killer == PlayerAttack.Instance.transform &&
                OnAddExperience != null) OnAddExperience.Invoke(Balance.Experience);
            if (OnDieHandler != null)
            {
                OnDieHandler.Invoke(this);
            }
        }

        protected override void ListenUse()
        {
            Despawn();
        }

        #endregion

        #region Behaviour

        /// <summary>
        /// Checks in order: a hittable target, balance data, positive damage, a food chain rank no
        /// higher than the target's, and damage that survives the target's armour. The first
        /// failing check returns false.
        /// </summary>
        public bool ShouldAttack()
        {
            if (!Target || !Target.TargetObject)
            {
                return false;
            }

            if (!Target.TargetObject.DamageReciever.IsHitable)
            {
                return false;
            }

            if (Data == null) return false;

            if (Data.DamageScores <= 0)
            {
                return false;
            }

            // A creature ranked higher in FoodChain never attacks: own rank 3 against the target's
            // 2 returns false, while 2 against 3 passes.
            if (Balance.FoodChain > Target.TargetObject.Balance.FoodChain)
            {
                if (DebugFoodChain)
                {
                    Debug.Log("Balance.FoodChain <= envObject.Balance.FoodChain" + Balance.FoodChain + " " +
                              Target.TargetObject.Balance.FoodChain + " " + Target.TargetObject.SourceName);
                }

                return false;
            }

            if (Target.TargetObject.DamageReciever.Armour
                .ReduceDamage(Data.DamageScores, Data.DefensePenetration) == 0)
            {
                if (DebugFoodChain)
                {
                    Debug.Log("ReduceDamage == 0 " + Target.TargetObject.gameObject);
                }

                return false;
            }

            return true;
        }

        public bool DebugFoodChain;

        /// <summary>
        /// With no eo, or one that cannot be hit, this answers true, which keeps the escape state
        /// inactive. Otherwise it runs the same damage, armour and food chain tests as
        /// ShouldAttack.
        /// </summary>
        public bool IsPowerGreater(EnvironmentObject eo)
        {
            if (!eo || !eo.DamageReciever.IsHitable)
            {
                return true;
            }

            if (Data == null)
            {
                Debug.LogError("Null ref");
                return false;
            }

            if (Data.DamageScores <= 0)
            {
                return false;
            }

            if (eo.DamageReciever.Armour.ReduceDamage(Data.DamageScores, Data.DefensePenetration) == 0)
            {
                if (DebugFoodChain)
                {
                    Debug.Log("ReduceDamage == 0 " + eo.gameObject);
                }

                return false;
            }

            if (Balance.FoodChain > eo.Balance.FoodChain)
            {
                if (DebugFoodChain)
                {
                    Debug.Log("Balance.FoodChain <= envObject.Balance.FoodChain" + Balance.FoodChain + " " +
                              eo.Balance.FoodChain + " " + eo.SourceName);
                }

                return false;
            }

            return true;
        }

        #endregion

        /// <summary>
        /// Switches the creature's parts together: the target module, the first child object,
        /// movement and this component's Update. Activation also reinitializes the behaviour.
        /// </summary>
        public void SetActive(bool state)
        {
            Target.SetActive(state);
            if (transform.childCount > 0)
            {
                // Only the first child object is toggled; other children keep their state.
                transform.GetChild(0).gameObject.SetActive(state);
            }

            Move.SetActive(state);
            enabled = state;

            if (state && _Behaviour)
            {
                _Behaviour.Initialize(this);
            }
        }
    }
}
