/*
 * Holds the player's health, thirst, hunger and energy and advances them on a one-second tick.
 * Each tick drains hunger and thirst, adds a little energy and regenerates health, and
 * regeneration turns negative when hunger or water is critical. The same tick math runs offline in
 * ProgressStats. Food from the context menu restores stats, damage wears armour, and values go
 * through DataBasePrefs on save and load. Every change reaches UI listeners through UpdateBars,
 * and the first instance to wake becomes the static Instance and announces the player start.
 */
using GALMEZA.Portable.Singletons;
using GALMEZA.Reusable;
using GALMEZA.SaveSystem.Database;
using GALMEZA.Survival.DataBase;
using GALMEZA.Survival.DataBase.GameClasses;
using GALMEZA.Survival.Environment;
using GALMEZA.Survival.Inventory;
using GALMEZA.Survival.Person.Equip;
using GALMEZA.Survival.SaveLoadModule;
using GALMEZA.Survival.Tips;
using System;
using UnityEngine;
using Zenject;

namespace GALMEZA.Survival.Person
{
    public class PlayerStats : EnvironmentObject, Interfaces.Survival.IWater, Interfaces.Survival.IEat
    {
        /// <summary>
        /// Set by the first PlayerStats to wake; later instances leave it unchanged and do not
        /// raise OnPlayerStart.
        /// </summary>
        public static PlayerStats Instance;
        public PlayerStaminaManager staminaManager;
        private float currentHealthRegen = 0;
        public bool IsStatsTick = false;
        [Inject] private PlayerSignal _playerSignal;

        private float baseHealthRegen = 0.3f;
        /// <summary>
        /// Per-tick deltas at the one-second tick rate: hunger falls about 0.83, thirst about 0.28,
        /// energy rises about 0.0056, and health regains 0.3.
        /// </summary>
        private float baseHungerDrain = -300f/360f;
        private float baseThristDrain = -1000f/3600f;
        private float baseEnergyRegen = 20f / 3600f; 
        [SerializeField]
        private RangedFloatValue _thirst = new RangedFloatValue(0, 1000f, 1000f);
        [SerializeField]
        private RangedFloatValue _hunger = new RangedFloatValue(0, 1000f, 3000f);
        [SerializeField]
        private RangedFloatValue _energy = new RangedFloatValue(0, 1000f, 800f);


        #region CONST
        public const string PLAYER_STAT_KEY = "PLAYER_";
        #endregion

        #region Events
        public static event Action OnPlayerStart;
        public static void PlayerStart()
        {
            // Subscribers must attach before Start; otherwise the start signal is lost and only an
            // error is logged.
            if (OnPlayerStart == null)
            {
                Debug.LogError(("playerStart == null"));
                return;
            }

            OnPlayerStart();
        }


        public static event Action OnPlayerUpdate;
        public static void PlayerUpdate()
        {
            if (OnPlayerUpdate != null)
                OnPlayerUpdate();
        }





        public static event Action<RangedFloatValue> OnGotDamage;
        public static event Action<RangedFloatValue, bool> OnHealthChange;
        public static event Action<RangedFloatValue, bool> OnHungerChange;
        public static event Action<RangedFloatValue, bool> OnThirstChange;
        public static event Action<RangedFloatValue, bool> OnEnergyChange;

        #endregion

        #region Access

        public RangedFloatValue Thirst
        {
            get
            {
                return _thirst;
            }
            set
            {
                _thirst = value;
            }
        }
        public RangedFloatValue Hunger
        {
            get
            {
                return _hunger;
            }
            set
            {
                _hunger = value;
            }
        }
        public RangedFloatValue Energy
        {
            get
            {
                return _energy;
            }
            set
            {
                _energy = value;
            }
        }

        public override DamageReciever DamageReciever
        {
            get
            {
                // Lazily finds or adds the DamageReciever component and, if it has no armour, uses
                // EquipController as that armour. Awake reaches this through SetDefaultStats, so
                // the component exists from the start.
                if (_damageReciever != null)
                {
                    return _damageReciever;
                }
                else
                {
                    _damageReciever = GetComponent<DamageReciever>();

                    if (_damageReciever == null)
                    {
                        _damageReciever = gameObject.AddComponent<DamageReciever>();

                    }

                    if (_damageReciever.Armour == null)
                    {
                        _damageReciever.Armour = SingletonMonoBehaviour<EquipController>.Instance;
                    }


                }
                return _damageReciever;
            }
        }

        #endregion


        #region UNITY

        private void OnValidate()
        {
          
       
            UpdateBars();
        }

        public override void Awake()
        {

            if (!Instance)
            {
                Instance = this;
            }

         
            SetDefaultStats();
        }

        readonly string[] _eatMsgs = { "Im so hungry" };

        readonly string[] _waterMsgs = { "I need some water" };


        public void Start()
        {
            // Sets the player's food-chain value before the environment-active event tells
            // listeners about this object.
            Balance.FoodChain = 25;

            if (Instance == this)
            {
                PlayerStart();
            }

            IsStatsTick = true;

            if (OnEnvironmentSetActive != null)
                OnEnvironmentSetActive(this, true);
        }

        protected override void OnEnable()
        {
            ContextMenuUIController.OnEat += Eat;
            SaveController.OnLoad += OnLoadHandler;
            SaveController.OnSave += OnSaveHandler;
            DamageReciever.OnDamageRecived += ListenDamageRecived;
        }

      



        protected override void OnDisable()
        {
            ContextMenuUIController.OnEat -= Eat;
            SaveController.OnLoad -= OnLoadHandler;
            SaveController.OnSave -= OnSaveHandler;
            DamageReciever.OnDamageRecived -= ListenDamageRecived;
        }


        float _tickTime = float.MinValue;
        float _tickRate = 1f;
        private void Update()
        {
            PlayerUpdate();

            if(staminaManager != null)
                staminaManager.UpdateStamina();

            if (!IsStatsTick)
                return;

            // Stats advance at most once per _tickRate seconds whatever the frame rate; stamina
            // and the update event still run every frame, even before ticking is enabled.
            if (_tickTime + _tickRate > Time.time)
                return;

   
            _tickTime = Time.time;

            // Regeneration is reset to the base rate each tick before the critical checks lower
            // it.
            currentHealthRegen = baseHealthRegen;
            
      

            Hunger.CurrentValue += baseHungerDrain;
            Thirst.CurrentValue += baseThristDrain;
            Energy.CurrentValue += baseEnergyRegen;

          // Critical hunger caps regeneration at 0 and subtracts 1, giving -1 per tick. Critical
          // water then takes one more off and caps at the base rate: -0.7 with water alone, -2
          // with hunger as well.
          if (IsCriticalHunger())
            {
                currentHealthRegen = Mathf.Min(currentHealthRegen,0);
                currentHealthRegen--;
            }
            if (IsCriticalWater())
            {
                currentHealthRegen = Mathf.Min(currentHealthRegen -1, baseHealthRegen);
            }

            DamageReciever.Health.CurrentValue += currentHealthRegen;
            UpdateBars();
        }

        #endregion

        protected override void ListenDamageRecived(Transform damager, float damageReduced, float damage, float penetration)
        {
            // Armour wear uses the unreduced damage and the penetration, not damageReduced.
            SingletonMonoBehaviour<EquipController>.Instance.ReduceArmourDurability(damage, penetration);

            if (OnGotDamage != null)
                OnGotDamage(DamageReciever.Health);
        }

        #region STATS

        public void SetDefaultStats()
        {
            // Energy, thirst and hunger also get fixed fresh values; SetNewGameStats differs only
            // in full health and 30 energy.
            DamageReciever.Health = new RangedFloatValue(0, 600, 400);
            Energy = new RangedFloatValue(0, 100, 100);
            Thirst = new RangedFloatValue(0, 1500, 350);
            Hunger = new RangedFloatValue(0, 1500, 900);

            UpdateBars();
        }

        public void SetNewGameStats()
        {
            DamageReciever.Health = new RangedFloatValue(0, 600, 600);
            Energy = new RangedFloatValue(0, 100, 30);
            Thirst = new RangedFloatValue(0, 1500, 350);
            Hunger = new RangedFloatValue(0, 1500, 900);

            UpdateBars();
        }

        /// <summary>
        /// Raises health, thirst and hunger to at least the given fraction and never lowers them;
        /// energy is untouched.
        /// </summary>
        public void SetStats(float percents)
        {
            if (DamageReciever.Health.Percents < percents)
                DamageReciever.Health.Percents = percents;

           if (Thirst.Percents < percents)
                Thirst.Percents = percents;

            if (Hunger.Percents < percents)
                Hunger.Percents = percents;

            UpdateBars();
        }
        public void SetMaxStats()
        {
            DamageReciever.Health.SetCurrentToMax();
            Thirst.SetCurrentToMax();
            Hunger.SetCurrentToMax();
            UpdateBars();
        }

        public float ProgressStats(float time)
        {
            // Replays the tick math offline for time/_tickRate ticks, e.g. 2.5 seconds runs ticks
            // 0 to 2. It stops at the first tick where hunger or water is critical and returns the
            // seconds simulated before it, i*_tickRate. That early return skips UpdateBars and
            // that tick's health regeneration; a full run returns time.
            for (int i = 0; i < (time / _tickRate); i++) {
                currentHealthRegen = baseHealthRegen;
                Hunger.CurrentValue += baseHungerDrain;
                Thirst.CurrentValue += baseThristDrain;
                Energy.CurrentValue += baseEnergyRegen;

                if (IsCriticalHunger())
                {
                    return (i * _tickRate);
                }
                if (IsCriticalWater())
                {
                    // Only the water case adds a tip here; for hunger, the tip raised inside
                    // IsCriticalHunger is the only one.
                    AutoSingletonMonoBehaviour<TipsManager>.Instance.AddTip($"{_waterMsgs[0]}", 3, 0);
                    return (i * _tickRate);
                }
                DamageReciever.Health.CurrentValue += currentHealthRegen;
            }

            UpdateBars();

            return time;

        }


        public void LoadWaterValue(int waterLevel)
        {
            Thirst.CurrentValue = waterLevel;
        }
        #endregion

        #region SERIALIZE


        public void OnSaveHandler(int id)
        {
            // Each stat is stored under PLAYER_ plus its name. The save time is stored so
            // OnLoadHandler can grant energy for the time away. The slot id is not used.
            DataBasePrefs.WriteKey(PLAYER_STAT_KEY + "Health", DamageReciever.Health.CurrentValue);
            DataBasePrefs.WriteKey(PLAYER_STAT_KEY + "Eat", Hunger.CurrentValue);
            DataBasePrefs.WriteKey(PLAYER_STAT_KEY + "Water", Thirst.CurrentValue);
            DataBasePrefs.WriteKey(PLAYER_STAT_KEY + "Energy", Energy.CurrentValue);
            DataBasePrefs.WriteKey(PLAYER_STAT_KEY + "EnergyTime", TimeManager.CurrentDateTime);
        }

        public void OnLoadHandler(int id)
        {
            DamageReciever.Health.CurrentValue =  DataBasePrefs.GetKey<float>(PLAYER_STAT_KEY + "Health");
            Hunger.CurrentValue = DataBasePrefs.GetKey<float>(PLAYER_STAT_KEY + "Eat");
            Energy.CurrentValue = DataBasePrefs.GetKey<float>(PLAYER_STAT_KEY + "Energy");
            Thirst.CurrentValue = DataBasePrefs.GetKey<float>(PLAYER_STAT_KEY + "Water");
            DateTime t = DataBasePrefs.GetKey<DateTime>(PLAYER_STAT_KEY + "EnergyTime");
            // When a save time exists, energy gains one point per whole five minutes away, applied
            // only beyond five minutes: 17 minutes is 1020 seconds, 1020/300 = 3.4, so +3.
            if (t != default(DateTime))
            {
                double tt = (TimeManager.CurrentDateTime - t).TotalSeconds;
                const double Fivemin = 300d;

                if (tt > Fivemin)
                {
                    Energy.CurrentValue += (int)(tt/ Fivemin);
                }
            }

            // Zero health after loading is treated as a broken save and replaced by default stats.
            if (DamageReciever.Health.CurrentValue == 0)
            {
                Debug.LogError(("[PlayerStats] BROKEN SAVE FILE " + id));
                SetDefaultStats();
            }
        }


        #endregion

        private void Eat(ItemRecord record)
        {
            // Food is looked up by the record's id; with no match, nothing is restored or
            // consumed.
            Food food = DataBaseManager.BalanceDataBase.GetUltimateRecord<Food, Servicies.Database.UltimateData>(record.Id,
                x => x.Id == record.Id);
            if (food == null)
            {
                Debug.LogError(("Food is null." ));
                return;
            }

            Debug.Log("Eat Food : " + food);

            Hunger.CurrentValue += food.FoodRegen;
            Thirst.CurrentValue += food.WaterRegen;
            DamageReciever.Health.CurrentValue += food.HealthRegen;
            Energy.CurrentValue += food.EnergyRegen;

            // One item is removed only after all four stats have been applied.
            ItemStorageManager.Discard(record, 1);
            _playerSignal?.Fire(EventConstants.Player.EAT, record.Id.ToString());
        }

        #region UPDATE UI

        public void UpdateUI()
        {
            UpdateBars();
        }
        /// <summary>
        /// Each listener gets the ranged value and its low flag (health 30%, hunger 15%, water
        /// 10%); energy is never reported low.
        /// </summary>
        private void UpdateBars()
        {
            if (OnHealthChange != null)
                OnHealthChange(DamageReciever.Health, IsLowHealth());
            if (OnHungerChange != null)
                OnHungerChange(Hunger, IsLowHunger());
            if (OnThirstChange != null)
                OnThirstChange(Thirst, IsLowWater());
            if (OnEnergyChange != null)
                OnEnergyChange(Energy, false);
        }

        bool _lastCriticalHealth = false;


        #endregion

        #region ALARM SHOWINGS



        public bool IsCriticalHealth()
        {
            // Analytics are sent only when the 20% state changes, so repeated calls stay silent.
            if (_lastCriticalHealth != (DamageReciever.Health.Percents <= 0.2f))
            {
                _lastCriticalHealth = DamageReciever.Health.Percents <= 0.2f;
                Services.Analytics.AnalyticsService.SendEvent(@"Player","IsCriticalHealth",_lastCriticalHealth.ToString());
            }

            return DamageReciever.Health.CurrentValue <= DamageReciever.Health.MaxValue * 0.2f;
        }


        bool _lastCriticalFood = false;

        public bool IsCriticalHunger()
        {
            // The tip and analytics fire whenever the at-zero state flips, in either direction,
            // and the cached flag is returned. The tick calls this every second, so it acts as a
            // transition detector.
            if (_lastCriticalFood != (Hunger.CurrentValue == 0))
            {
                _lastCriticalFood = Hunger.CurrentValue == 0;
                AutoSingletonMonoBehaviour<TipsManager>.Instance.AddTip($"{_eatMsgs[0]}", 5,0);
                Services.Analytics.AnalyticsService.SendEvent(@"Player", "IsCriticalFood", _lastCriticalFood.ToString());
            }
            return _lastCriticalFood;
        }

        public bool IsLowHunger()
        {
  
                return Hunger.CurrentValue <= Hunger.MaxValue * 0.15f;  // CRITICAL HUNGER 15%
        }

        public bool IsLowHealth()
        {
            return DamageReciever.Health.CurrentValue <= DamageReciever.Health.MaxValue * 0.3f;
        }

        bool _lastCriticalWater = false;

        public bool IsCriticalWater()
        {
            if (_lastCriticalWater != (Thirst.CurrentValue == 0))
            {
                _lastCriticalWater = Thirst.CurrentValue == 0;
                AutoSingletonMonoBehaviour<TipsManager>.Instance.AddTip($"{_waterMsgs[0]}", 5, 0);
                Services.Analytics.AnalyticsService.SendEvent(@"Player", "IsCriticalWater", _lastCriticalWater.ToString());
            }
            return Thirst.CurrentValue <= Thirst.CurrentValue * 0.1f;
        }

        public bool IsLowWater()
        {
            return Thirst.CurrentValue <= Thirst.MaxValue * 0.1f;
        }

        #endregion
    }

}
