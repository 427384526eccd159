/*
 * Spawns and fills the slot widgets of one quick-slot view, driven by QuickSlotsManager, which
 * owns the record array. Each widget is addressed by its spawn order, which matches the manager's
 * array index. A click either opens the context menu or removes the slot, chosen by a serialized
 * flag, and every widget routes drops back to the manager.
 */
using GALMEZA.Portable.Singletons;
using GALMEZA.Portable.UI;
using GALMEZA.Portable.UI.Modules;
using GALMEZA.Survival.DataBase.GameClasses;
using GALMEZA.Survival.Inventory;
using GALMEZA.Survival.QuickSlots;
using UnityEngine;
using UnityEngine.UI;


namespace GALMEZA.Survival.QuickSlots
{
    public class QuickSlotsUIController : MonoBehaviour
    {
        [SerializeField] private SpawnerUIModule _spawner;
        /// <summary>
        /// Chooses the click action: when set, a click opens the context menu for the slot;
        /// otherwise a click removes the quick slot.
        /// </summary>
        [SerializeField] private bool IsUse;

        public void SpawnAll(ItemRecord[] records)
        {
            for (int i = 0; i < records.Length; i++)
            {
                SimpleUISlot slot = _spawner.Spawn();
                slot.transform.rotation = Quaternion.identity;
                // A null record or one with Id 0 is shown as an empty slot.
                if (records[i] != null && records[i].Id != 0)
                    InitializeRecord(i, records[i]);
                else
                    slot.Clear();

                // Every slot, filled or empty, sends drops to the manager so it can accept a new
                // record.
                slot.GetModule<DropUIModule>().SetHandler(QuickSlotsManager.Instance);
            }
        }

        public void DespawnAll()
        {
            _spawner.Clear();
        }

        public void InitializeRecord(int index, ItemRecord record)
        {
            if (record == null)
                _spawner[index].Clear();
            else
            {
                // A spent stack is swapped for another inventory record with the same Id; SetSlot
                // then redraws this index in both views, so the return skips the redraw below.
                if (record.Count == 0)
                {
                    ItemRecord justrecord =

                        ItemStorageManager.Instance.inventoryStorage.FilteredRecord(
                            x => x.Id == record.Id);
                    if (justrecord != null)
                    {
                        QuickSlotsManager.Instance.SetSlot(index, justrecord);
                        return;
                    }
                }

                _spawner[index].Init(record.Count.ToString(), GameConveter.ToSprite(record.Id), Color.white);
                if (IsUse)
                {
                    // The callback reads the slot by index when clicked, so it acts on whichever
                    // widget sits at that index then.
                    _spawner[index].SetCallback((s, obj) =>
                    {
                        ContextMenuUIController.Instance.SetActive(_spawner[index]);
                    }, record);
                }
                else
                {
                    _spawner[index].SetCallback((s, obj) =>
                    {
                        QuickSlotsManager.Instance.RemoveQuickSlot(index);
                    }, record);
                }
            }
        }
        public int GetIndex(SimpleUISlot slot)
        {
            // Returns -1 when the slot was not spawned by this view.
            return _spawner._spawned.IndexOf(slot);
        }

        public void RemoveSlot(ItemRecord inventoryRecord)
        {
            // Finds the slot whose click data is a record with the same Id, then empties it and
            // reattaches the drop handler.
            SimpleUISlot slot = _spawner.GetSlot(x => (x.OnClickData as ItemRecord).Id == inventoryRecord.Id);
            if (slot)
            {
                slot.Clear();
                slot.GetModule<DropUIModule>().SetHandler(QuickSlotsManager.Instance);
            }
        }

        public void RemoveSlot(int position)
        {
            SimpleUISlot slot = _spawner[position];
            if (slot)
            {
                slot.Clear();
                slot.GetModule<DropUIModule>().SetHandler(QuickSlotsManager.Instance);
            }
        }
    }
}
