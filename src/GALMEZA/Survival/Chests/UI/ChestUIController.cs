/*
 * Shows the active chest's contents as a list of pooled slots and takes drops into it. OpenedSlots
 * runs when a chest opens or the inventory table changes. It clears the slots, grows the list to
 * the chest's capacity and fills slots from records whose handler id matches the chest. It then
 * despawns empty surplus slots and rebuilds the button group. Update and delete events for the
 * active chest's storage refresh or clear a single slot. A drop moves the dragged record into that
 * storage at the drop slot's index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GALMEZA.Portable.Pool;
using GALMEZA.Portable.Singletons;
using GALMEZA.Portable.UI;
using GALMEZA.Portable.UI.Modules;
using GALMEZA.Survival.DataBase;
using GALMEZA.Survival.DataBase.GameClasses;
using GALMEZA.Survival.Inventory;
using GALMEZA.Survival.Person.Equip;
using UnityEngine;

namespace GALMEZA.Survival.Chests.UI {
    public class ChestUIController : UIController, ISlotDropHandler {
        [SerializeField]
        private GameButtonGroup _buttonGroup;

        [SerializeField]
        private Transform _rootTransform;
        [SerializeField]
        private GameObject _slotPrefab;

        /// <summary>
        /// A slot's position in this list is the SlotId of the record it shows.
        /// </summary>
        private List<SimpleUISlot> _chestSlots = new List<SimpleUISlot>();

        protected override void OnEnable() {
            base.OnEnable();

            ItemStorageManager.OnInventoryTableChanged += CreateSlots;
            ItemStorageManager.OnRecordUpdated += ListenRecordUpdate;
            ItemStorageManager.OnRecordDelete += ListenRecordDelete;
            ChestController.OnChestOpened += OpenedSlots;
        }

        protected override void OnDisable() {
            base.OnDisable();

            ItemStorageManager.OnInventoryTableChanged -= CreateSlots;
            ItemStorageManager.OnRecordUpdated -= ListenRecordUpdate;
            ItemStorageManager.OnRecordDelete -= ListenRecordDelete;
            ChestController.OnChestOpened -= OpenedSlots;
        }

        private void ListenRecordDelete(ItemRecord obj) {
            // Events for other storages, or events while no chest is open, are ignored.
            if (ChestController.Instance.ActiveChest == null || obj.HandlerId != ChestController.Instance.ActiveChest.Storage.HandlerId) {
                return;
            }

            if (obj.SlotId != null) {
                Clear(obj.SlotId.Value);
            }
        }

        private void ListenRecordUpdate(ItemRecord obj) {
            if (ChestController.Instance.ActiveChest == null || obj.HandlerId != ChestController.Instance.ActiveChest.Storage.HandlerId) {
                return;
            }

            InitializeSlot(obj);
        }

        public void CreateSlots() {
            OpenedSlots(ChestController.Instance.ActiveChest);
        }

        public void ClearSlots() {
            SmartPool.Instance.DespawnAll(_rootTransform);
            _chestSlots.Clear();
            _buttonGroup.Clear();
        }

        public void InitializeSlot(ItemRecord record) {
            if (record == null) {
                return;
            }

            SimpleUISlot slot = null;
            // A null SlotId fails both comparisons, so the record is skipped. A SlotId past the
            // end appends just one slot, so with 5 slots a record with SlotId 7 is drawn in slot
            // 5.
            if (record.SlotId >= _chestSlots.Count) {
                slot = Spawn();
            } else if (record.SlotId != null) {
                slot = _chestSlots[record.SlotId.Value];
            }

            if (slot == null) {
                return;
            }
            slot.Init(record.Count.ToString(), record.Name.ToSprite(), Color.white);
            slot.SetCallback(null, record);

            IEquipable balance = null;
            if (EquipController.Instance != null) {
                balance = EquipController.Instance.GetBalance(record);
            }
            if (balance != null) {
                // Fill is remaining over full durability, e.g. 30 of 100 gives 0.3. A durability
                // of 0 shows full, and items without an equip balance show empty.
                float percane = (float)record.Durability / (float)balance.Durability;
                if (record.Durability == 0) {
                    percane = 1f;
                }
                slot.GetModule<ImageFillUIModule>().SetFill(percane);
            } else {
                slot.GetModule<ImageFillUIModule>().SetFill(0);
            }
        }

        private SimpleUISlot Spawn() {
            GameObject slotObject = SmartPool.Instance.Spawn(_slotPrefab, _rootTransform, Vector3.one);
            SimpleUISlot slot = slotObject.GetComponent<SimpleUISlot>();
            _chestSlots.Add(slot);
            Clear(slot);
            return slot;
        }

        /// <summary>
        /// Each cleared or new slot gets this controller as its drop handler, so drops reach
        /// HandleDrop.
        /// </summary>
        private void Clear(SimpleUISlot slot) {
            slot.Clear();
            slot.GetModule<DropUIModule>().SetHandler(this);

        }

        /// <summary>
        /// Indexes past the end of the list are ignored.
        /// </summary>
        public void Clear(int index) {
            if (index < _chestSlots.Count) {
                _chestSlots[index].Clear();
                _chestSlots[index].GetModule<DropUIModule>().SetHandler(this);
            }
        }

        public void OpenedSlots(ChestBase chestBase) {
            // Matches on the chest's saved handler id, while the update and delete filters compare
            // against the active chest's storage handler id.
            ItemRecord[] records = DataBaseManager.GameDataBase.Table<ItemRecord>().Where(x => x.HandlerId == chestBase.InstanceSave.HandlerId).ToArray();
            for (int i = 0; i < _chestSlots.Count; i++) {
                Clear(i);
            }


            // The list only grows here; slots beyond the capacity, left over from a larger chest,
            // are handled by DespawnExtras.
            for (int i = 0; i < chestBase.capacity; i++) {
                if (i >= _chestSlots.Count) {
                    Spawn();
                }
            }

            for (int i = 0; i < records.Length; i++) {
                InitializeSlot(records[i]);
            }

            DespawnExtras(chestBase);

            // The button group is rebuilt after spawning and despawning so it covers exactly the
            // slots kept.
            _buttonGroup.Init(_chestSlots.Select(x => x.GetComponent<GameButton>()));
        }

        public void DespawnExtras(ChestBase chestBase) {
            // Only empty slots past the capacity are despawned, so a filled slot beyond it stays
            // visible. Entries are nulled and then removed together so that indexes do not shift
            // during the loop.
            for (int i = chestBase.capacity; i < _chestSlots.Count; i++) {
                if (_chestSlots[i].IsEmpty) {
                    SmartPool.Instance.Despawn(_chestSlots[i].gameObject);
                    _chestSlots[i] = null;
                }
            }
            _chestSlots.RemoveAll(x => x == null);
        }

        public void HandleDrop(SimpleUISlot dragObect, SimpleUISlot dropObject) {
            ItemRecord itemRecord = dragObect.OnClickData as ItemRecord;
            // If the drop target is not one of these slots, the index is -1 and is passed on as
            // is.
            int index = _chestSlots.IndexOf(dropObject);
            Debug.Log("[ChestUIController] -> HandleDrop " + (itemRecord == null ? " null " : itemRecord.ToString()) + " " + index);
            if (itemRecord != null) {
                ItemStorageManager.Instance.Move(itemRecord, ChestController.Instance.ActiveChest.Storage, index);
            }
        }

        /// <summary>
        /// Delegates to the chest controller; the slots then refresh through the record events.
        /// </summary>
        public void TakeAll() {
            ChestController.Instance.TakeAll();
        }
    }

}
