/*
 * Stores the player's item records in the game database and reports each change through static
 * events. The inventory storage object is created on first use and replaced whenever its size
 * changes. Its size is a base of 11, plus bonus slots from equipped armour, plus the "SLOT"
 * currency. Adding goes through ProcessAddItem: it tops up a matching stack that is not full, or
 * else opens the lowest empty slot, then recurses on any overflow. Move, Split, Swap and Discard
 * edit records directly and raise OnRecordUpdated or OnRecordDelete for each record touched, while
 * the list and Add operations raise OnInventoryTableChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GALMEZA.Patterns;
using GALMEZA.Portable.Singletons;
using GALMEZA.Survival.DataBase;
using GALMEZA.Survival.DataBase.GameClasses;
using GALMEZA.Survival.Person.Equip;
using UnityEngine;

namespace GALMEZA.Survival.Inventory {
    public class ItemStorageManager : AutoSingletonMonoBehaviour<ItemStorageManager> {
        /// <summary>
        /// Cached storage, null until inventoryStorage is first read. ResizeInventory replaces it,
        /// so a caller holding the old reference keeps an object built with the previous limit.
        /// </summary>
        private ItemStorage _storageDefault;

        public ItemStorage inventoryStorage {
            get {
                if (_storageDefault == null)
                    _storageDefault = new ItemStorage(0, INVENTORY_LIMIT);
                return _storageDefault;
            }
        }

        /// <summary>
        /// Recomputed on every read, so it can differ from the cached storage until ResizeInventory
        /// runs. Example: 2 armour bonus slots and 3 "SLOT" currency give 11 + 2 + 3 = 16.
        /// </summary>
        public static int INVENTORY_LIMIT {
            get { return INVENTORY_LIMIT_BASE + InventoryBonusSlots + Wallet.GetCurrency("SLOT"); }
        }

        /// <summary>
        /// Running total kept by HandleEquip.
        /// </summary>
        public static int InventoryBonusSlots = 0;
        private const int INVENTORY_LIMIT_BASE = 11;

        /// <summary>
        /// This is a plain delegate field, not an event, so any code can assign or invoke it.
        /// </summary>
        public static System.Action OnInventoryResized;
        public static event System.Action<ItemRecord> OnRecordDelete;
        public static event System.Action<ItemRecord> OnRecordUpdated;
        public static event System.Action<List<ItemRecord>> OnGotDrop;
        public static event System.Action<List<ItemRecord>> OnLooseDrop;

        public static event System.Action OnInventoryTableChanged;

        public static void CallInventoryTableChanged() {
            if (OnInventoryTableChanged != null)
                OnInventoryTableChanged.Invoke();
        }
    #region MONO
        public void OnEnable() {
            EquipController.OnRecordEquiped += HandleEquip;
        }

        /// <summary>
        /// Zeroing the bonus goes with unsubscribing: while disabled, equip changes are not
        /// counted, so the total starts again from zero.
        /// </summary>
        protected void OnDisable() {
            InventoryBonusSlots = 0;
            EquipController.OnRecordEquiped -= HandleEquip;
        }

        /// <summary>
        /// Only Armour balances count. Equipping armour with 4 bonus slots adds 4, and unequipping
        /// it subtracts 4. Every counted call rebuilds the storage.
        /// </summary>
        public void HandleEquip(ItemRecord itemRecord, bool state, IEquipable balance) {
            Armour armColumn = balance as Armour;
            if (armColumn == null)
                return;
            InventoryBonusSlots += armColumn.BonusInventorySlots * (state ? 1 : -1);
            ResizeInventory();
        }

        /// <summary>
        /// Builds a new storage with the current limit instead of resizing the old one, then
        /// notifies listeners.
        /// </summary>
        public void ResizeInventory() {
            _storageDefault = new ItemStorage(0, ItemStorageManager.INVENTORY_LIMIT);

            if (ItemStorageManager.OnInventoryResized != null)
                ItemStorageManager.OnInventoryResized.Invoke();
        }
    #endregion

    #region METHODS
        /// <summary>
        /// Raises OnRecordDelete for the single record; the list overload below raises only
        /// OnInventoryTableChanged.
        /// </summary>
        public static void Delete(ItemRecord recordToRemove) {
            DataBaseManager.GameDataBase.Delete(recordToRemove);
            if (OnRecordDelete != null) {
                OnRecordDelete.Invoke(recordToRemove);
            }
        }
        public void Delete(List<ItemRecord> records) {
            DataBaseManager.GameDataBase.DeleteAll(records);
            CallInventoryTableChanged();
        }
        /// <summary>
        /// Same guard as Split: the record needs a count of at least 2 and the inventory needs a
        /// free slot.
        /// </summary>
        public bool CanSplit(ItemRecord record) {
            if (record == null || record.Count < 2 || !inventoryStorage.HasEmptySlot)
                return false;
            return true;
        }
        /// <summary>
        /// Returns null when the guard fails. Example: a record of 10 split with count 3 leaves 7
        /// in the source and 3 in the new record. The source is updated, the new record is
        /// inserted, and OnRecordUpdated fires for each of them.
        /// </summary>
        public ItemRecord Split(ItemRecord record, int count) {
            if (record == null || record.Count < 2 || !inventoryStorage.HasEmptySlot)
                return null;
            ItemRecord splittedRecord = new ItemRecord(record);
            record.Count -= count;
            splittedRecord.Count = count;
            // The new stack goes into the inventory storage at its lowest free slot, whatever
            // storage the source record is in.
            splittedRecord.HandlerId = inventoryStorage.HandlerId;
            splittedRecord.SlotId = inventoryStorage.MinimalEmptySlotId;

            DataBaseManager.GameDataBase.UpdateSingle(record);
            DataBaseManager.GameDataBase.WriteSingle(splittedRecord, true);

            if (OnRecordUpdated != null) {
                OnRecordUpdated.Invoke(record);
            }

            if (OnRecordUpdated != null) {
                OnRecordUpdated.Invoke(splittedRecord);
            }

            return splittedRecord;
        }
        /// <summary>
        /// Updates an existing row; InsertRecord below writes a new one. Both notify listeners with
        /// the record.
        /// </summary>
        public static void UpdateRecord(ItemRecord record) {
            DataBaseManager.GameDataBase.UpdateSingle(record);
            if (OnRecordUpdated != null) {
                OnRecordUpdated.Invoke(record);
            }
        }
        public static void InsertRecord(ItemRecord record) {
            DataBaseManager.GameDataBase.WriteSingle(record, true);
            if (OnRecordUpdated != null) {
                OnRecordUpdated.Invoke(record);
            }
        }
        /// <summary>
        /// Three outcomes, based on what the target slot of the target storage holds. If it is
        /// empty, the record is moved there. If it holds the same Id with room, the two stacks
        /// merge. Anything else swaps the two records. A null record or index only logs a warning.
        /// </summary>
        public void Move(ItemRecord record, ItemStorage storage, int? index) {
            if (record == null) {
                Debug.LogWarning("[ItemStorageManager] Try To Add Null");
                return;
            }
            if (index == null) {
                Debug.LogWarning("[ItemStorageManager] index == -1");
                return;
            }

            // Works on a copy, so the original keeps its slot and handler for the leftover and
            // swap paths.
            ItemRecord rec = new ItemRecord(record);

            ItemRecord slotedRecord = DataBaseManager.GameDataBase.GetRecord<ItemRecord>(x => x != null && x.HandlerId == storage.HandlerId && x.SlotId == index);

            if (slotedRecord != null) {
                // Example with a limit of 10: the target holds 8 and 5 are moved. The source row
                // is deleted and ProcessAddItem fills the target to 10. The 3 left over may go to
                // an empty slot of the target storage; whatever still remains is written back
                // under the source record's slot.
                if (slotedRecord.Id == rec.Id && slotedRecord.Count < slotedRecord.SlotLimit) {
                    DataBaseManager.GameDataBase.Delete(record);
                    if (OnRecordDelete != null) {
                        OnRecordDelete.Invoke(record);
                    }
                    rec.SlotId = index;
                    ItemRecord restOfRecord = ProcessAddItem(rec, storage);

                    if (restOfRecord != null) {
                        restOfRecord.SlotId = record.SlotId;
                        DataBaseManager.GameDataBase.WriteSingle(restOfRecord, true);
                        if (OnRecordUpdated != null) {
                            OnRecordUpdated.Invoke(restOfRecord);
                        }
                    }
                } else {
                    // Swap mutates both of its arguments, so it is given copies.
                    Swap(new ItemRecord(slotedRecord), rec);
                }
            } else {
                // Removes the old row and raises OnRecordDelete before the copy is written under
                // the new slot and handler.
                Delete(record);
                rec.SlotId = index;
                rec.HandlerId = storage.HandlerId;
                DataBaseManager.GameDataBase.WriteSingle(rec, true);
                if (OnRecordUpdated != null) {
                    OnRecordUpdated.Invoke(rec);
                }
            }
        }
        /// <summary>
        /// cache1 keeps rec1's position, because rec1 is overwritten first. Both rows are then
        /// saved and both notify listeners.
        /// </summary>
        public void Swap(ItemRecord rec1, ItemRecord rec2) {
            ItemRecord cache1 = new ItemRecord(rec1);
            rec1.SlotId = rec2.SlotId;
            rec1.HandlerId = rec2.HandlerId;
            rec2.SlotId = cache1.SlotId;
            rec2.HandlerId = cache1.HandlerId;
            UpdateRecord(rec1);
            UpdateRecord(rec2);
        }

        /// <summary>
        /// Removes count units across every stack with the same Id in the same handler. OrderBy on
        /// a bool puts false first, so the record's own slot is drained first. Example: stacks of 2
        /// (this slot) and 5, discard 4: this slot reaches 0 and is deleted, and the other stack
        /// drops to 3. A count larger than the total deletes every stack.
        /// </summary>
        public static void Discard(ItemRecord record, int count = 1) {
            List<ItemRecord> recordsToDel = DataBaseManager.GameDataBase.Table<ItemRecord>().Where(x => x.Id == record.Id && x.HandlerId == record.HandlerId).ToList();
            recordsToDel = recordsToDel.OrderBy(x => x.SlotId != record.SlotId).ToList();

            foreach (ItemRecord rec in recordsToDel) {
                if (rec == null) {
                    Debug.LogError("Discard : Unpredictable case Null");
                    continue;
                }
                if (count == 0)
                    break;
                int countToRemove = Mathf.Min(count, rec.Count);
                count -= countToRemove;
                rec.Count -= countToRemove;

                if (rec.Count == 0)
                    Delete(rec);
                else
                    UpdateRecord(rec);
            }
        }
        /// <summary>
        /// Estimates space for one record. Only the first non-full stack of the same Id is counted,
        /// and it absorbs up to its free room. The remainder needs ceil(rest / SlotLimit) empty
        /// slots. Example with a limit of 10: a stack of 6 and 15 added leaves 11, which needs 2
        /// empty slots. A negative remainder needs none. Null returns false.
        /// </summary>
        public bool CanAdd(ItemRecord addRecord, ItemStorage storage) {
            if (addRecord == null)
                return false;
            IEnumerable<ItemRecord> records = DataBaseManager.GameDataBase.Table<ItemRecord>().Where(x => x.HandlerId == storage.HandlerId && x.Count < addRecord.SlotLimit && x.Id == addRecord.Id);
            ItemRecord filteredRecord = records.FirstOrDefault();
            bool isExists = filteredRecord != null;
            ItemRecord recordToFit = new ItemRecord(addRecord);
            if (isExists)
                recordToFit.Count -= recordToFit.SlotLimit - filteredRecord.Count;

            if (storage.EmptyCount < Mathf.Ceil((float)recordToFit.Count / recordToFit.SlotLimit))
                return false;

            return true;
        }
        [Obsolete()]
        public bool CanAdd(ItemRecord[] recordsToAdd, ItemStorage storage = null) {
            if (storage == null)
                storage = inventoryStorage;
            foreach (ItemRecord addRecord in recordsToAdd) {
                if (!CanAdd(addRecord, storage))
                    return false;
            }
            return true;
        }
        [Obsolete]
        public bool CanAdd(List<ItemRecord> recordsToAdd, ItemStorage storage = null) {
            if (storage == null)
                storage = inventoryStorage;
            foreach (ItemRecord addRecord in recordsToAdd) {
                if (!CanAdd(addRecord, storage))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Returns whatever could not be placed, or null if everything fit.
        /// </summary>
        public ItemRecord Add(ItemRecord recordToAdd, ItemStorage storage = null) {
            if (storage == null)
                storage = inventoryStorage;

            ItemRecord restOfRecord = ProcessAddItem(recordToAdd, storage);
            CallInventoryTableChanged();
            return restOfRecord;
        }
        /// <summary>
        /// Returns the leftovers. It also edits the caller's list, removing every record whose Id
        /// matches a leftover, so a partly placed item is left out of OnGotDrop and reported only
        /// through OnLooseDrop.
        /// </summary>
        public List<ItemRecord> Add(List<ItemRecord> recordsToAdd, ItemStorage storage = null) {
            List<ItemRecord> destroyList = new List<ItemRecord>();
            if (storage == null)
                storage = inventoryStorage;
            foreach (ItemRecord addRecord in recordsToAdd) {
                ItemRecord destroyRecord = ProcessAddItem(addRecord, storage);

                if (destroyRecord != null)
                    destroyList.Add(destroyRecord);
            }
            recordsToAdd.RemoveAll(x => destroyList.Any(z => x.Id == z.Id));

            if (OnGotDrop != null)
                OnGotDrop.Invoke(recordsToAdd);

            if (OnLooseDrop != null)
                OnLooseDrop.Invoke(destroyList);

            CallInventoryTableChanged();

            return destroyList;
        }
        /// <summary>
        /// Unlike the list overload, this one raises no drop events and leaves the array unchanged.
        /// </summary>
        public List<ItemRecord> Add(ItemRecord[] recordsToAdd, ItemStorage storage = null) {
            List<ItemRecord> destroyList = new List<ItemRecord>();
            if (storage == null)
                storage = inventoryStorage;
            foreach (ItemRecord addRecord in recordsToAdd) {
                ItemRecord destroyRecord = ProcessAddItem(addRecord, storage);

                if (destroyRecord != null)
                    destroyList.Add(destroyRecord);
            }
            CallInventoryTableChanged();
            return destroyList;
        }
        /// <summary>
        /// Returns null for null input, the input unchanged when there is neither a matching stack
        /// nor an empty slot, otherwise the overflow still unplaced, or null.
        /// </summary>
        private ItemRecord ProcessAddItem(ItemRecord addRecord, ItemStorage storage) {
            if (addRecord == null) {
                Debug.LogWarning("[ItemStorageManager] Cant add. Null Data.");
                return addRecord;
            }
            ItemRecord createdRec = null;
            List<ItemRecord> records = storage.FilteredRecords(x => x.Count < addRecord.SlotLimit && x.Id == addRecord.Id);
            ItemRecord filteredRecord = null;
            // With a slot set, it merges only into a non-full stack in that exact slot; otherwise
            // it falls back to the lowest empty slot.
            if (addRecord.SlotId != null) {
                filteredRecord = records.FirstOrDefault(x => x.SlotId == addRecord.SlotId);
            } else {
                filteredRecord = records.FirstOrDefault();
            }
            var isExists = filteredRecord != null;
            if (isExists) {
                // The copy keeps the existing stack's slot and handler; only Count comes from the
                // added record.
                createdRec = new ItemRecord(filteredRecord);
                createdRec.Count += addRecord.Count;
            } else if (storage.HasEmptySlot) {
                createdRec = new ItemRecord(addRecord);
                createdRec.HandlerId = storage.HandlerId;
                createdRec.SlotId = storage.MinimalEmptySlotId;
            }

            if (createdRec == null)
                return addRecord;

            ItemRecord restOfRecord = new ItemRecord(addRecord);
            // Example with a limit of 20: a stack of 15 plus 12 gives 27, so 20 is stored and 7
            // become the overflow.
            if (createdRec.Count > createdRec.SlotLimit) {
                restOfRecord.Count = createdRec.Count - createdRec.SlotLimit;
                createdRec.Count = createdRec.SlotLimit;
                // Clearing the slot lets the recursive call use any matching stack or the lowest
                // empty slot.
                restOfRecord.SlotId = null;
            } else {
                restOfRecord = null;
            }

            if (isExists)
                DataBaseManager.GameDataBase.UpdateSingle(createdRec);
            else
                DataBaseManager.GameDataBase.WriteSingle(createdRec, true);

            if (OnRecordUpdated != null) {
                OnRecordUpdated.Invoke(createdRec);
            }

            // It recurses only while an empty slot exists; otherwise the overflow goes back to the
            // caller.
            if (restOfRecord != null && storage.HasEmptySlot) {
                restOfRecord = ProcessAddItem(restOfRecord, storage);
            }
            return restOfRecord;
        }
    #endregion
    }
}
