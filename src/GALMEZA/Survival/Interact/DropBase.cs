/*
 * Turns a scene object into lootable drops. Gathering rolls each DropItem against its Rate, merges
 * hits by id, and hands them to ItemStorageManager. Each stored item fires an inventory signal.
 * Anything that did not fit goes into a spawned Sack drop that despawns after 60 seconds.
 * Initialize fills DropItems from balance SourceDrop records matched by SourceName, and the
 * context menus build a single drop from a weapon or object id taken from the name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GALMEZA.Portable.Pool;
using GALMEZA.Portable.Singletons;
using GALMEZA.Servicies.Database;
using GALMEZA.Survival.DataBase;
using GALMEZA.Survival.DataBase.GameClasses;
using GALMEZA.Survival.Inventory;
using GALMEZA.Survival.SaveLoadModule;
using GALMEZA.Survival.Tips;
using GALMEZA.Survival.UI;
using UnityEngine;
using Zenject;

namespace GALMEZA.Survival.Interact
{
    public class DropBase : InteractableBase
    {
        public event Action OnUse;
        [SerializeField] private float _interactTime = 1f;
        [SerializeField, Space(5)] private bool _isPickupAble;
        [Space(5)]
        [Header("Balance")]
        public DropItem[] DropItems = new DropItem[0];
        [SerializeField] private string _sourceName = string.Empty;
        private Collider _collider;
        /// <summary>
        /// Injected by Zenject; the null-conditional Fire means a missing binding only skips the
        /// signals.
        /// </summary>
        [Inject] private InventorySignal _inventorySignal;

        public override bool IsActive
        {
            // The setter stores only the flag, so IsActive = true with an empty DropItems still
            // reads false.
            get { return _isPickupAble && DropItems != null && DropItems.Any(); }
            set { _isPickupAble = value; }
        }
        public override float InteractTime => _interactTime;

        public override IconPath IconName => IconPath.TakeIcon;
        public override string MenuName => "Gather Loot";

        public Collider Collider
        {
            get
            {
                if (!_collider)
                {
                    _collider = GetComponentInChildren<Collider>();
                }
                return _collider;
            }
        }

        public string SourceName
        {
            get
            {
                if (string.IsNullOrEmpty(_sourceName))
                {
                    // Takes the text before the first space and then before '(': "Tree (3)" gives
                    // "Tree" and "Rock(Clone)" gives "Rock".
                    _sourceName = gameObject.name.Split(' ')[0].Split('(')[0];
                }
                return _sourceName;
            }
        }


        public override void Use()
        {
            // Disabling happens before OnUse is raised, so listeners already see IsActive as
            // false.
            GetDrop();
            IsActive = false;
            UnHightlight();
            OnUse?.Invoke();
        }

        public void GetDrop()
        {
            if (DropItems.Length == 0)
            {
                // An empty list is loaded from balance data on the first gather.
                Initialize();
            }
            var outList = new List<ItemRecord>() { };
            foreach (var drop in DropItems)
            {
                var dropRate = UnityEngine.Random.value;
                // Random.value lies in [0, 1], so a drop is kept when the roll is at most Rate:
                // Rate 1 always, Rate 0.3 about 30% of the time.
                if (dropRate > drop.Rate)
                {
                    continue;
                }
                // A repeated id adds its Count to the record created by its first hit instead of
                // adding a second record.
                var outItem = outList.FirstOrDefault(x => x.Id == drop.Id);
                if (outItem == null)
                {
                    outList.Add(new ItemRecord(drop, null, null, 0, 0));
                }
                else
                {
                    outItem.Count += drop.Count;
                }
            }

            var loot = AutoSingletonMonoBehaviour<ItemStorageManager>.Instance.Add(outList);
            // Add leaves in the list only the drops it stored whole.
            outList.ForEach(x => _inventorySignal?.Fire(EventConstants.Inventory.GET_ITEM, x.Id.ToString(), x.Count.ToString()));
            if (loot != null && loot.Count > 0)
            {
                AutoSingletonMonoBehaviour<TipsManager>.Instance.AddTip("Inventory is full!");

                // The sack appears at IconPosition with this object's rotation, and each leftover
                // record becomes one of its DropItems.
                var go = AutoSingletonMonoBehaviour<SmartPool>.Instance.Spawn(Resources.Load("Items/" + "Sack".GetResourcesPath()) as GameObject, IconPosition, transform.rotation);
                var drop = go.GetComponent<DropBase>();
                if (drop)
                {
                    drop.DropItems = loot.Select(x => new DropItem(x, 1)).ToArray();
                }
                // The field is private but reachable here because the sack is also a DropBase.
                drop._isPickupAble = true;
                AutoSingletonMonoBehaviour<SmartPool>.Instance.Despawn(go, 60f);
            }
        }

        public void Initialize(string sourceName = null, bool interactable = false, float interactTime = 1f, SourceDrop[] sourceDrops = null)
        {
            // A null or empty name makes SourceName fall back to the name of the game object.
            _sourceName = sourceName;
            if (interactable)
            {
                // Layer 29 is set on the object of the first collider found in children, not on
                // this object.
                Collider.gameObject.layer = 29;
            }
            _interactTime = interactTime;
            if (sourceDrops == null)
            {
                // If no records are returned, a warning is logged and DropItems keeps its previous
                // contents.
                sourceDrops = DataBaseManager.BalanceDataBase.GetRecords<SourceDrop, SourceDrop>(x => x.SourceName == this.SourceName);
            }
            if (sourceDrops != null)
            {
                DropItems = sourceDrops.Select(x => (DropItem)x).ToArray();
            }
            else
            {
                Debug.LogWarning("[DropBase] Drop Not Found " + SourceName);
            }
        }

        [ContextMenu("[Init] SourceFromGoName")]
        public void SourceFromName()
        {
            Initialize();
        }

        [ContextMenu("WeaponFromName")]
        public void WeaponFromName()
        {
            var _id = SourceName.ToId();
            var item = DataBaseManager.BalanceDataBase.GetUltimateRecord<Weapon, UltimateData>(_id, x => x.Id == _id);
            // Without a weapon record, the method logs and returns, leaving DropItems unchanged.
            if (item == null)
            {
                Debug.Log(name + " source not found.");
                return;
            }
            var itemBase = new ItemBase(_id, gameObject.name, 1);
            DropItems = new DropItem[1];
            DropItems[0] = new DropItem(itemBase, 1);
            if (DropItems.Length > 0)
            {
                _isPickupAble = true;
            }

        }


        [ContextMenu("ObjectFromName")]
        public void ObjectFromName()
        {
            var _id = SourceName.ToId();
            // Unlike WeaponFromName, this takes no database lookup and always yields one
            // pickupable drop.
            DropItems = new DropItem[1];
            DropItems[0] = new DropItem(_id, gameObject.name, 1, 1);
            if (DropItems.Length > 0)
            {
                _isPickupAble = true;
            }
        }

    }
}
