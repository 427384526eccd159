/*
 * Keeps a fixed-length array of item records as the quick-slot bar and mirrors it into two slot
 * views, the HUD bar and the inventory panel. Every change to the array goes through a method here
 * that writes the array entry and then calls InitializeRecord on both views at the same index, so
 * array positions and spawned slot positions stay aligned. Inventory events swap in or clear
 * records, armour equip events grow or shrink the bar, and save/load events store each slot as an
 * item Id. Views are always despawned before respawning, because each SpawnAll appends one slot
 * per array entry.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Utilities;
using GALMEZA.Portable.Singletons;
using GALMEZA.Portable.UI.Modules;
using GALMEZA.Portable.UI;
using GALMEZA.Survival.DataBase.GameClasses;
using GALMEZA.Survival.Inventory;
using GALMEZA.Survival.Person.Equip;
using GALMEZA.Survival.SaveLoadModule;
using static GALMEZA.Patterns.Base;
using GALMEZA.SaveSystem.Database;
using UnityEngine;


namespace GALMEZA.Survival.QuickSlots
{
    public class QuickSlotsManager : AutoSingletonMonoBehaviour<QuickSlotsManager>, ISlotDropHandler
    {
        [SerializeField] private QuickSlotsUIController _uiController;
        [SerializeField] private QuickSlotsUIController _inventoryController;

        /// <summary>
        /// One entry per quick slot, null meaning empty; its length is QS_LIMIT at the last resize
        /// or load, and the index of each entry is the index of its slot in both views.
        /// </summary>
        private ItemRecord[] _awalibleSlots;


        /// <summary>
        /// Bar size: the base of 4 plus the bonus from equipped armour, so an armour giving 2 bonus
        /// slots makes it 6.
        /// </summary>
        public static int QS_LIMIT => QS_LIMIT_BASE + QSBonusSlots;
        public const int QS_LIMIT_BASE = 4;
        /// <summary>
        /// Static and shared; it is changed only by HandleEquip and reset in OnDisable.
        /// </summary>
        public static int QSBonusSlots = 0;

        private const string SAVE_DATA_KEY = "QuickSlots";


        private void Start()
        {
            ResizeAwalibleSlots();
        }

        private void OnEnable()
        {
            SaveController.OnLoad += OnLoadHandler;
            SaveController.OnSave += OnSaveHandler;
            EquipController.OnRecordEquiped += HandleEquip;
            ItemStorageManager.OnRecordDelete += ListenRecordDelete;
            ItemStorageManager.OnRecordUpdated += ListenUpdateRecord;
            ItemStorageManager.OnInventoryTableChanged += UpdateRecords;
        }

        private void OnDisable()
        {
            SaveController.OnLoad -= OnLoadHandler;
            SaveController.OnSave -= OnSaveHandler;
            EquipController.OnRecordEquiped -= HandleEquip;
            ItemStorageManager.OnRecordDelete -= ListenRecordDelete;
            ItemStorageManager.OnRecordUpdated -= ListenUpdateRecord;
            ItemStorageManager.OnInventoryTableChanged -= UpdateRecords;
            // Zeroed here so a later enable does not start with bonuses from armour counted before
            // the disable.
            QSBonusSlots = 0;
        }
        /// <summary>
        /// Finds the first slot holding a record with the same Id and redraws that slot in both
        /// views; records not on the bar are ignored.
        /// </summary>
        private void ListenUpdateRecord(ItemRecord record)
        {
            int index = _awalibleSlots.IndexOf(x => x != null && x.Id == record.Id);
            if (index == -1)
                return;

            _uiController.InitializeRecord(index, record);
            _inventoryController.InitializeRecord(index, record);
        }

        private void ListenRecordDelete(ItemRecord deleteRecord)
        {
            if (deleteRecord == null)
                Debug.LogError("ListenRecordDelete NULL");
            else
                for (int i = 0; i < _awalibleSlots.Length; i++)
                {
                    if (_awalibleSlots[i] == null)
                        continue;

                    // Matching is by Id, so every slot holding that item is replaced, not only the
                    // first.
                    if (_awalibleSlots[i].Id == deleteRecord.Id)
                    {
                        // Refills the slot with whatever record the inventory lookup gives for the
                        // same Id; if that is null, InitializeRecord clears the slot view.
                        ItemRecord rec = AutoSingletonMonoBehaviour<ItemStorageManager>.Instance.inventoryStorage.FilteredRecord(
                            x => x.Id == deleteRecord.Id);

                        _awalibleSlots[i] = rec;
                        _uiController.InitializeRecord(i, rec);
                        _inventoryController.InitializeRecord(i, rec);
                    }
                }
        }

        private void HandleEquip(ItemRecord itemRecord, bool state, IEquipable balance)
        {
            // Only armour changes the bar size; other equipables return here.
            Armour armor = balance as Armour;
            if (armor == null) return;
            // Adds the bonus on equip and subtracts it on unequip, so a 2-slot armour moves
            // QSBonusSlots from 0 to 2 and back to 0.
            QSBonusSlots += armor.BonusQuickSlots * (state ? 1 : -1);
            if (armor.BonusQuickSlots != 0)
                ResizeAwalibleSlots();
        }

        /// <summary>
        /// Puts the record in the first empty slot; if the record is already present or no slot is
        /// empty, nothing changes.
        /// </summary>
        public void AddQuickSlot(ItemRecord record)
        {
            if (_awalibleSlots.Contains(record)) return;

            for (int i = 0; i < _awalibleSlots.Length; i++)
            {
                if (_awalibleSlots[i] == null)
                {
                    _awalibleSlots[i] = record;
                    _uiController.InitializeRecord(i, record);
                    _inventoryController.InitializeRecord(i, record);
                    break;
                }
            }
        }

        public void SetSlot(SimpleUISlot spawnedSlot, ItemRecord record)
        {
            if (_awalibleSlots.Contains(record)) return;

            // The dropped-on slot's position in the inventory view is its array index, which holds
            // while both views were spawned from the same array.
            int index = _inventoryController.GetIndex(spawnedSlot);
            if (index >= _awalibleSlots.Length || index < 0)
            {
                Debug.LogError("Index out of range " + index);
                return;
            }

            _awalibleSlots[index] = record;
            _uiController.InitializeRecord(index, record);
            _inventoryController.InitializeRecord(index, record);
        }

        /// <summary>
        /// Used by the views to swap a record in place; it writes both views at the given index.
        /// </summary>
        public void SetSlot(int index, ItemRecord record)
        {
            if (index >= _awalibleSlots.Length || index < 0)
                Debug.LogError("Index out of range " + index);

            _awalibleSlots[index] = record;
            _uiController.InitializeRecord(index, record);
            _inventoryController.InitializeRecord(index, record);
        }

        /// <summary>
        /// Empties one slot in the array and in both views without respawning anything.
        /// </summary>
        public void RemoveQuickSlot(int recordIndex)
        {
            Debug.Log(_awalibleSlots.Length + "  " + recordIndex);
            _awalibleSlots[recordIndex] = null;
            _uiController.RemoveSlot(recordIndex);
            _inventoryController.RemoveSlot(recordIndex);
        }

        /// <summary>
        /// Rebuilds the array at the current QS_LIMIT, keeping the leading entries; shrinking from
        /// 6 to 4 keeps slots 0 to 3 and drops 4 and 5.
        /// </summary>
        public void ResizeAwalibleSlots()
        {
            // Despawn first, because SpawnAll adds slots after any already spawned and index-based
            // access would then hit the old ones.
            _uiController.DespawnAll();
            _inventoryController.DespawnAll();

            if (_awalibleSlots == null)
                _awalibleSlots = new ItemRecord[QS_LIMIT];
            else
            {
                ItemRecord[] records = new ItemRecord[QS_LIMIT];
                for (int i = 0; i < records.Length && i < _awalibleSlots.Length; i++)
                {
                    records[i] = _awalibleSlots[i];
                }

                _awalibleSlots = records;
            }

            _uiController.SpawnAll(_awalibleSlots);
            _inventoryController.SpawnAll(_awalibleSlots);
        }

        /// <summary>
        /// Respawns both views from the unchanged array, so every slot is redrawn from its current
        /// record.
        /// </summary>
        public void UpdateRecords()
        {
            _uiController.DespawnAll();
            _inventoryController.DespawnAll();
            _uiController.SpawnAll(_awalibleSlots);
            _inventoryController.SpawnAll(_awalibleSlots);
        }


        public void SetSlots(ItemRecord[] records = null)
        {
            _uiController.DespawnAll();
            _inventoryController.DespawnAll();

            // A null argument leaves the views empty and the array untouched.
            if (records == null) return;
            // On a length mismatch, or when a load comes before Start made the array, it is rebuilt
            // at the current QS_LIMIT, so saved entries beyond the limit are dropped and old slots
            // not covered by the records become null.
            if (_awalibleSlots == null || _awalibleSlots.Length != records.Length)
            {
                _awalibleSlots = new ItemRecord[QS_LIMIT];
            }

            for (int i = 0; i < records.Length && i < _awalibleSlots.Length; i++)
            {
                _awalibleSlots[i] = records[i];
            }

            _uiController.SpawnAll(_awalibleSlots);
            _inventoryController.SpawnAll(_awalibleSlots);
        }

        private void OnSaveHandler(int id)
        {
            // Stores one Id per slot, with -1 for an empty slot, so the saved array keeps the slot
            // positions.
            String xml = XmlSerial.GetXML(new SavedData { SaveId = _awalibleSlots.Select(x => x == null ? -1 : x.Id).ToArray() });
            DataBasePrefs.WriteKey(SAVE_DATA_KEY, xml);
        }

        private void OnLoadHandler(int id)
        {
            string savedString = DataBasePrefs.GetKey<string>(SAVE_DATA_KEY);
            if (string.IsNullOrEmpty(savedString))
            {
                Debug.Log($"[QuickSlotsManager] Load : empty str");
                return;
            }


            SavedData loadedData = XmlSerial.SafeParceXML<SavedData>(savedString);
            if (loadedData == null)
            {
                Debug.LogError("[QuickSlotsManager]  loadedData == null");
                return;
            }


            // Each saved position maps to the same slot index; -1 entries and Ids no longer found
            // among the inventory records stay null.
            ItemRecord[] slot = new ItemRecord[loadedData.SaveId.Length];
            for (int i = 0; i < loadedData.SaveId.Length; i++)
            {
                if (loadedData.SaveId[i] == -1) continue;
                int index = i;

                // The lookup runs at once, so the lambda reads the per-iteration copy of the
                // index.
                slot[i] = ItemStorageManager.Instance.inventoryStorage.AllRecords.FirstOrDefault(x => x.Id == loadedData.SaveId[index]);
            }

            SetSlots(slot);
        }

        public void HandleDrop(SimpleUISlot dragObect, SimpleUISlot dropObject)
        {
            // Only drags whose payload is an item record set a slot; other payloads are logged and
            // ignored.
            ItemRecord record = dragObect.OnClickData as ItemRecord;
            Debug.Log("[QuickSlots] -> HandleDrop " + (record == null ? " All" : record.ToString()));
            if (record != null)
                SetSlot(dropObject, record);
        }

        [Serializable]
        public sealed class SavedData
        {
            /// <summary>
            /// Item Id per slot position, -1 for empty.
            /// </summary>
            public int[] SaveId;
        }
    }
}
