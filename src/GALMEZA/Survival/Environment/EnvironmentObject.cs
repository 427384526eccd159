/*
 * Runs a destructible, harvestable world object: it finds or adds its drop, damage, dissolve,
 * audio and respawn components, looks up its balance record by a name cut from the GameObject
 * name, and wires up damage, death and use events. CheckForDrop sums hit damage and gives the
 * player a drop and experience each time the sum passes the balance's drop period. Death or use
 * saves respawn state, plays the dissolve if there is one, and then calls Despawn, which notifies
 * listeners and returns the object to the pool. Awake reruns InitializeInEditor whenever the
 * stored balance version is older than the loaded one.
 */
using GALMEZA.Patterns;
using GALMEZA.Plugins.Splunk;
using GALMEZA.Portable.Pool;
using GALMEZA.Portable.Singletons;
using GALMEZA.Reusable;
using GALMEZA.Reusable.Scriptable;
using GALMEZA.Services.Analytics;
using GALMEZA.Survival.DataBase;
using GALMEZA.Survival.DataBase.GameClasses;
using GALMEZA.Survival.Interact;
using GALMEZA.Survival.Person.Attack;
using GALMEZA.Survival.SaveLoadModule;
using System;
using System.Linq;
using UnityEngine;

namespace GALMEZA.Survival.Environment
{
    [Serializable]
    public class EnvironmentObject : MonoBehaviour
    {
        /// <summary>
        /// Raised with true from OnEnable and with false from Despawn, so listeners can track which
        /// environment objects are live.
        /// </summary>
        public static System.Action<EnvironmentObject, bool> OnEnvironmentSetActive;

        /// <summary>
        /// Raised with Balance.Experience when the drop is used, and on each player hit that
        /// crosses the drop period.
        /// </summary>
        public static Action<float> OnAddExperience;

        public event Action<EnvironmentObject> OnDestroyHandler;

        //balance
        public string _sourceName;

        [SerializeField]
        private SourceBalance _balance;

        //drop
        [Header("Drop"), SerializeField]
        private DropBase _drop;

        //dissolve visual
        public DissolveEffector _dissolver;

        //damage
        [Header("Get Damage"), SerializeField]
        protected DamageReciever _damageReciever;

        //effector on dead
        [SerializeField]
        private BaseEffector _effector;

        //audio
        [SerializeField]
        private SimpleAudioEvent _audioEvent;

        [SerializeField]
        protected AudioSource _audioSource;

        //hide controller invisible effort
        public float Invisibility;

        //respawn
        [Header("Respawn"), SerializeField]
        private RespawnModule _respawnModule;

        /// <summary>
        /// Damage carried between hits: CheckForDrop adds to it and subtracts one drop period per
        /// check that passes, so the remainder counts toward the next drop.
        /// </summary>
        private float _summaryDamage;

        public string SourceName
        {
            get
            {
                // A cached name that holds a space or '(' still carries an instance suffix, so it
                // is discarded and rebuilt.
                if (!string.IsNullOrEmpty(_sourceName))
                {
                    if (_sourceName.Contains(' ') || _sourceName.Contains('('))
                        _sourceName = null;
                }
                // Takes the part of the GameObject name before the first space or '(', so "Tree
                // (3)" and "Tree 3" both give "Tree". A name that starts with either character
                // gives an empty string, which is rebuilt on every read.
                if (string.IsNullOrEmpty(_sourceName))
                    _sourceName = gameObject.name.Split(' ', '(')[0];

                return _sourceName;
            }
        }

        public SourceBalance Balance
        {
            get => _balance;
            private set => _balance = value;
        }

        public DropBase Drop
        {
            get
            {
                if (_drop != null)
                    return _drop;

                //# add componems from balance
                if (_drop == null)
                    _drop = gameObject.GetComponent<DropBase>();

                // A component found on the GameObject is used as it is; only a newly added
                // DropBase is initialized here, and only when a balance exists.
                if (_drop == null)
                {
                    _drop = gameObject.AddComponent<DropBase>();

                    if (Balance != null)
                        _drop.Initialize(SourceName, true, Balance.InteractTime);
                }

                return _drop;
            }
        }

        public DissolveEffector Dissolver
        {
            get
            {
                if (_dissolver == null)
                    _dissolver = GetComponent<DissolveEffector>();
                return _dissolver;
            }
        }

        /// <summary>
        /// A receiver found or added at runtime gets its armour built here, because Awake only
        /// rebuilds armour for a serialized receiver.
        /// </summary>
        public virtual DamageReciever DamageReciever
        {
            get
            {
                if (_damageReciever)
                    return _damageReciever;

                _damageReciever = GetComponent<DamageReciever>();
                if (_damageReciever)
                {
                    _damageReciever.Armour = new ArmourComplex(this);
                    return _damageReciever;
                }

                _damageReciever = gameObject.AddComponent<DamageReciever>();
                _damageReciever.Armour = new ArmourComplex(this);

                return _damageReciever;
            }
        }

        public BaseEffector Effector
        {
            get
            {
                if (_effector == null)
                    _effector = GetComponent<BaseEffector>();

                return _effector;
            }
        }

        public AudioSource AudioSource
        {
            get
            {
                if (_audioSource == null)
                    _audioSource = GetComponent<AudioSource>();

                if (_audioSource == null)
                    _audioSource = gameObject.AddComponent<AudioSource>();
                return _audioSource;
            }
        }

        private RespawnModule RespawnModule
        {
            get
            {
                if (_respawnModule == null)
                    _respawnModule = GetComponent<RespawnModule>();
                return _respawnModule;
            }
        }

        public virtual void Awake()
        {
            // A balance stamped with an older version than the one BalanceLoader has cached is
            // reloaded, which also resets drop, respawn and health from the new record.
            if (Balance.BalanceVersion < BalanceLoader.CachedVersion)
                InitializeInEditor();

            if (_damageReciever)
                DamageReciever.Armour = new ArmourComplex(this);

            if (RespawnModule)
                RespawnModule.Load(SaveController.GlobalSaveId);
        }

        protected virtual void OnEnable()
        {
            // Subscribing through the properties creates a DamageReciever and a DropBase when the
            // GameObject lacks them.
            DamageReciever.OnDamageRecived += ListenDamageRecived;
            DamageReciever.OnDie += ListenDie;
            Drop.OnUse += ListenUse;

            OnEnvironmentSetActive?.Invoke(this, true);
        }

        /// <summary>
        /// Only unsubscribes; the inactive notification comes from Despawn instead.
        /// </summary>
        protected virtual void OnDisable()
        {
            DamageReciever.OnDamageRecived -= ListenDamageRecived;
            DamageReciever.OnDie -= ListenDie;
            Drop.OnUse -= ListenUse;
        }

        protected virtual void ListenUse()
        {
            // Respawn state is written before the object leaves, so a later Load can restore it;
            // without an initialized module the case is only logged and reported.
            if (RespawnModule && RespawnModule.IsInited)
                RespawnModule.Save(SaveController.GlobalSaveId);
            else
            {
                Debug.LogWarning("[EnvironmentObject] No respawn module " + gameObject.name + " " + gameObject.scene.name);
                SplunkController.Instance.SendException("[EnvironmentObject] No respawn module " + gameObject.name + " " + gameObject.scene.name, string.Empty);
            }

            if (Dissolver)
                Dissolver.StartDisolve(() => Despawn());
            else
                Despawn();

            // Experience is paid at once, not after the dissolve finishes.
            OnAddExperience?.Invoke(Balance.Experience);
        }

        protected virtual void ListenDamageRecived(Transform damager, float damageReduced, float damage, float penetration)
        {
            if (_audioEvent)
                _audioEvent.Play(AudioSource);

            // The reduced damage, not the raw value, counts toward the drop period.
            CheckForDrop(damager, damageReduced);
        }

        protected virtual void ListenDie(Transform killer)
        {
            if (_effector)
                _effector.ApplyEffector(_damageReciever.Health.Percents);

            // Analytics counts only destructions by the player's attack.
            if (SingletonMonoBehaviour<PlayerAttack>.Instance && killer == SingletonMonoBehaviour<PlayerAttack>.Instance.transform)
                AnalyticsService.SendEvent("Game", "EnvironmentDestroy", SourceName);

            if (RespawnModule && RespawnModule.IsInited)
                RespawnModule.Save(SaveController.GlobalSaveId);
            else
            {
                Debug.LogWarning("[EnvironmentObject] No respawn module " + gameObject.name + " " + gameObject.scene.name);
                SplunkController.Instance.SendException("[EnvironmentObject] No respawn module " + gameObject.name + " " + gameObject.scene.name, string.Empty);
            }

            Drop.UnHightlight();

            if (Dissolver)
                Dissolver.StartDisolve(() => Despawn());
            else
                Despawn();
        }

        public void CheckForDrop(Transform sender, float damage)
        {
            // SourceName is empty only when the GameObject name begins with a space or '('; such
            // objects never accumulate damage.
            if (SourceName == string.Empty)
                return;

            _summaryDamage += damage;
            // With DropPeriod 10, hits of 4, 4 and 4 return early twice; then the sum of 12
            // passes, a drop is granted and 2 carries over. A single 25-damage hit grants one drop
            // and keeps 15, so the next hit of any size triggers again.
            if (_summaryDamage < Balance.DropPeriod)
                return;

            // Hits from anything other than the player's attack still use up the period but give
            // no drop or experience.
            if (sender && SingletonMonoBehaviour<PlayerAttack>.Instance && sender == SingletonMonoBehaviour<PlayerAttack>.Instance.transform)
            {
                Drop.GetDrop();
                OnAddExperience?.Invoke(Balance.Experience);
            }

            _summaryDamage -= Balance.DropPeriod;
        }

        protected void Despawn()
        {
            // Listeners are notified before the GameObject is handed to the pool.
            OnEnvironmentSetActive?.Invoke(this, false);

            OnDestroyHandler?.Invoke(this);

            AutoSingletonMonoBehaviour<SmartPool>.Instance.Despawn(gameObject);
        }

        [ContextMenu("Full Initialize: Balance,Respawn,Drop,Damage")]
        public void InitializeInEditor()
        {
            // At play time the call is logged with the object, the scene and both balance
            // versions.
            if (Application.isPlaying)
            {
                string debugInfo = string.Format(
                    "[EnvironmentObject] InitializeInEditor [ " +
                    "GameObject {0} ; " +
                    "Scene {1}",
                    gameObject.name,
                    gameObject.scene.name
                    );

                if (Balance != null)
                    debugInfo += string.Format(
                        "BalanceVersion {0} " +
                        "CachedVersion {1}",
                        Balance.BalanceVersion,
                        BalanceLoader.CachedVersion
                        );

                Debug.LogWarning(debugInfo);
            }

            //initialize balance
            Balance = RecieveBalance(SourceName);
            // Without a record the object gets an empty balance, and setup stops here, leaving
            // respawn, drop and health untouched.
            if (Balance == null)
            {
                Balance = new SourceBalance();
                return;
            }

            // Stamping the version stops Awake from repeating this setup until the loaded balance
            // changes.
            Balance.BalanceVersion = BalanceLoader.CachedVersion;

            if (!RespawnModule)
                _respawnModule = gameObject.AddComponent<RespawnModule>();
            if (_respawnModule)
                RespawnModule.InitializeRespawn(Balance.RespawnTime);
            Drop.Initialize(SourceName, true, Balance.InteractTime);


            // An object with no health has nothing to destroy, so its drop is made usable at once.
            if (Balance.MaxHealth <= 0)
                Drop.IsActive = true;

            DamageReciever.Health = new RangedFloatValue(0, Balance.MaxHealth, Balance.MaxHealth);
        }

        public SourceBalance RecieveBalance(string sourceName)
        {
            SourceBalance balance = DataBaseManager.BalanceDataBase.GetRecord<SourceBalance>(x => x.SourceName == sourceName);

            if (balance == null)
                Debug.LogWarning("[EnvironmentObject] Balance Data not found: " + sourceName);
            return balance;
        }

        [ContextMenu("DebugBalance")]
        private void DebugBalance() => Debug.Log(SourceName + " Balance " + Balance);

        //for update
        [ContextMenu("Clear Drop")]
        public void Clear()
        {
            // An empty name is rebuilt from the GameObject name on the next SourceName read, and a
            // null drop is looked up or added again by Drop.
            _sourceName = string.Empty;
            _drop = null;
        }
    }
}
