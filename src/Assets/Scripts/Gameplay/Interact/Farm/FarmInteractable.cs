/*
 * Runs a planting spot that accepts seeds through the item transfer UI. Planting writes a ready
 * time one hour ahead into DataBasePrefs, under FARM_KEY plus the InstanceSave handler id, and
 * that key's presence is what makes IsGrowing true. While the plant grows, each
 * PlayerStats.OnPlayerUpdate redraws a pooled world-space canvas with the remaining time and a
 * fill. When the time has passed, the attached DropBase is initialised and made gatherable.
 * OnStateEnter deletes the key once that drop has been gathered, which frees the spot for the next
 * planting.
 */
using System;
using System.Linq;
using GALMEZA.Patterns;
using GALMEZA.Portable.Pool;
using GALMEZA.Portable.Singletons;
using GALMEZA.SaveSystem.Database;
using GALMEZA.Services.Analytics;
using GALMEZA.Survival.DataBase;
using GALMEZA.Survival.DataBase.GameClasses;
using GALMEZA.Survival.Farm.UI;
using GALMEZA.Survival.Inventory;
using GALMEZA.Survival.Person;
using GALMEZA.Survival.SaveLoadModule;
using GALMEZA.Survival.Tips;
using GALMEZA.Survival.UI;
using UnityEngine;

namespace GALMEZA.Survival.Interact.Farm
{
    /// <summary>
    /// As an IGameItemReciver, CheckName filters which items are accepted, IsReciverActive refuses
    /// transfers while the key exists, and ItemMoved starts growth.
    /// </summary>
    public class FarmInteractable : InteractableBase, IGameItemReciver
    {
        public const string FARM_KEY = "FARMING_TIME";
        public DropBase _dropBase;
        /// <summary>
        /// CheckName accepts only names in this array, and DefautIconName returns its first entry,
        /// or null if the array is empty.
        /// </summary>
        public string[] PossibleNames = new string[] { "Seeds" };
        public GameObject worldTimeCanvas;
        /// <summary>
        /// Cached ready time; default(DateTime) means it has not been read from prefs yet.
        /// </summary>
        public DateTime _growTime;
        [SerializeField] private SimpleWorldCanvas _canvas;
        [SerializeField] private InstanceSave _instanceSave;

        public override IconPath IconName => IconPath.Plant;

        /// <summary>
        /// The spot cannot be used while its drop is gatherable, so the harvest has to be picked up
        /// before replanting.
        /// </summary>
        public override bool IsActive => gameObject.activeInHierarchy && !DropBase.IsActive;

        public override float InteractTime => 0.25f;
        public override string MenuName => "Plant";

        public override void Use()
        {
            OpenInventory();
        }

        public string DefautIconName()
        {
            return PossibleNames.FirstOrDefault();
        }

        public bool CheckName(string itemName)
        {
            return PossibleNames.Contains(itemName);
        }

        public void ItemMoved()
        {
            InitializeFarm();
        }

        public bool IsReciverActive()
        {
            return !IsGrowing;
        }

        [ContextMenu("InitializeFarm")]
        public void InitializeFarm()
        {
            Debug.Log("InitializeFarm");
            // Order matters: the canvas and the subscription are set up first, then SetTime writes
            // the key that makes IsGrowing true.
            InitializePlant();
            SetTime();
        }
        /// <summary>
        /// Find-or-add, so the getter never returns null and may add a DropBase at runtime.
        /// </summary>
        public DropBase DropBase
        {
            get
            {
                if (_dropBase == null)
                {
                    _dropBase = GetComponent<DropBase>();
                }
                if (_dropBase == null)
                {
                    _dropBase = gameObject.AddComponent<DropBase>();
                }
                return _dropBase;
            }
        }

        public void OpenInventory()
        {
            var controller = GameUIManager.Instance.SetActiveController<PlayerCanvasUIController>()
                .SetActiveController<InventoryMenuUIController>()
                .SetActiveController<ItemTransferUIController>();
            // The chained calls open the transfer UI, and passing this makes the farm the receiver
            // for the moved item.
            controller.Initialize(this);
        }

        public void OnEnable()
        {
            gameObject.SetLayer(29);
        }

        public override void Initialize()
        {
            base.Initialize();
            // After base setup, a timer saved from an earlier session brings its canvas and
            // subscription back.
            CheckSavedData();
        }

        /// <summary>
        /// Once the grown drop has been gathered, the saved timer is removed so the spot can be
        /// planted again; a timer still running is kept.
        /// </summary>
        public override void OnStateEnter()
        {
            if (!DropBase.IsActive && IsGrowing && GrowTime <= TimeManager.CurrentDateTime)
            {
                AnalyticsService.SendEvent("Farm", "Pickuped");
                Delete();
            }
        }

        public void OnDestroy()
        {
            PlayerStats.OnPlayerUpdate -= UpdateProgress;
        }

        public void SetTime()
        {
            // Goes through the GrowTime setter, so it updates the cache and persists the value
            // together; planting at 10:00 stores 11:00.
            GrowTime = TimeManager.CurrentDateTime.AddHours(1);
        }

        public void CheckSavedData()
        {
            // Checks the serialized field, not the property, so no InstanceSave gets added when
            // restoring.
            if (_instanceSave && IsGrowing)
            {
                InitializePlant();
            }
        }

        public void InitializePlant()
        {
            if (_canvas == null)
            {
                var go = AutoSingletonMonoBehaviour<SmartPool>.Instance.Spawn(worldTimeCanvas, transform.position, Quaternion.identity);
                go.transform.SetParent(transform);
                _canvas = go.GetComponent<SimpleWorldCanvas>();
                _canvas.Init(Camera.main);
            }
            _canvas.gameObject.SetActive(true);
            // Subscribes on every call; OnDestroy and the grown branch are where it unsubscribes.
            PlayerStats.OnPlayerUpdate += UpdateProgress;
        }

        public void UpdateProgress()
        {
            var progress = GrowTime - TimeManager.CurrentDateTime;
            if (progress.TotalSeconds > 0)
            {
                // Cutting at the first '.' drops the fractional seconds, so 20 min 5.4 s shows as
                // 00:20:05.
                var outValue = progress.ToString().Split('.')[0];
                _canvas.SetText(outValue);
                // Fill grows from 0 to 1 over the hour; with 1200 s left it is 1 - 1200/3600 ≈
                // 0.67.
                _canvas.SetFill(1 - (float)(progress.TotalSeconds / 3600));
            }
            else
            {
                _canvas.SetText("Grown!");
                // Unsubscribing makes the grown branch run once per subscription.
                PlayerStats.OnPlayerUpdate -= UpdateProgress;
                // An empty source name makes DropBase derive its name from the game object and
                // look up drops by it; true puts its collider on layer 29.
                DropBase.Initialize(string.Empty, true);
                DropBase.IsActive = true;
            }
        }

        public DateTime GrowTime
        {
            get
            {
                // The time is read from prefs once and cached; the getter uses the field directly,
                // so it relies on _instanceSave already being set. Text written under another
                // culture that does not parse reads as a time already passed.
                if (_growTime == default(DateTime))
                {
                    _growTime = DataBasePrefs.GetKey<string>(FARM_KEY + _instanceSave.HandlerId).ToDateTime();
                }
                return _growTime;
            }
            set
            {
                _growTime = value;
                // Unlike the getter, the setter goes through the InstanceSave property, which may
                // add the component.
                DataBasePrefs.WriteKey(FARM_KEY + InstanceSave.HandlerId, value.ToString());
            }
        }

        /// <summary>
        /// Stays true from planting until Delete, which includes the grown-but-not-gathered phase.
        /// </summary>
        public bool IsGrowing => DataBasePrefs.HasKey(FARM_KEY + InstanceSave.HandlerId);

        private void Delete()
        {
            if (_canvas)
            {
                _canvas.gameObject.SetActive(false);
            }
            DataBasePrefs.DeleteKey(FARM_KEY + InstanceSave.HandlerId);
        }

        /// <summary>
        /// Find-or-add; its HandlerId makes the prefs key unique per placed object.
        /// </summary>
        public InstanceSave InstanceSave
        {
            get
            {
                if (!_instanceSave)
                {
                    _instanceSave = GetComponent<InstanceSave>();
                }
                if (!_instanceSave)
                {
                    _instanceSave = gameObject.AddComponent<InstanceSave>();
                }
                return _instanceSave;
            }
        }
    }
}
