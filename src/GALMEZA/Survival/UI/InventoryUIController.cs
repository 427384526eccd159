/*
 * Inventory grid view that keeps a pooled list of slot objects whose list position matches each
 * record's SlotId, followed by an info slot showing used capacity against the limit. A static
 * ActiveSlot holds the selected slot, and its setter raises OnSetActive, which decides whether the
 * destroy, split and use buttons can be pressed. Storage, chest and context-menu events subscribed
 * in OnEnable trigger either a full UpdateSlots rebuild or a single-slot refresh. Drops and button
 * handlers pass the selected ItemRecord on to ItemStorageManager or the context menu.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GALMEZA.Patterns;
using GALMEZA.Portable.Pool;
using GALMEZA.Portable.Singletons;
using GALMEZA.Portable.UI;
using GALMEZA.Portable.UI.Modules;
using GALMEZA.Survival.Chests;
using GALMEZA.Survival.DataBase.GameClasses;
using GALMEZA.Survival.Inventory;
using GALMEZA.Survival.Person.Equip;
using GALMEZA.Survival.UI;
using UnityEngine;
using UnityEngine.UI;

namespace GALMEZA.Survival.UI
{
    public class InventoryUIController : UIController, ISlotDropHandler
    {
        [SerializeField] private Button             _destroyButton;
        [SerializeField] private Button             _splitButton;
        [SerializeField] private Button             _useButton;
        [SerializeField] private Transform _rootTransform;
        [SerializeField] private GameObject _slotPrefab;
        [SerializeField] private GameButtonGroup _buttonGroup;
        [SerializeField] public InventoryInfoUIController _inventoryInfo;
        /// <summary>
        /// Pooled slot objects. After UpdateSlots, index i shows the record whose SlotId is i, and
        /// the info slot sits at the end.
        /// </summary>
        private List<SimpleUISlot> _inventorySlots = new List<SimpleUISlot>();
        public Sprite plusSprite;

        /// <summary>
        /// Static, so the selection outlives enable and disable and is shared with other
        /// controllers; InventoryMenuUIController clears it when the menu closes.
        /// </summary>
        private static SimpleUISlot _activeSlot;

        public static SimpleUISlot ActiveSlot
        {
            get => _activeSlot;
            set
            {
                _activeSlot = value;
                if (OnSetActive != null)
                    OnSetActive(value);
            }
        }

        public static event Action<SimpleUISlot> OnSetActive;


        protected override void OnEnable()
        {
            base.OnEnable();
            UpdateSlots();
            // UpdateSlots has already cleared ActiveSlot, but the handlers are not subscribed yet,
            // so the destroy button is disabled directly here.
            ListenDestroyButton(null);
            // Each handler added here is removed in OnDisable; the events are static and would
            // otherwise keep calling this controller while it is disabled.
            OnSetActive += ListenDestroyButton;
            OnSetActive += ListenSplitButton;
            OnSetActive += ListenUseButton;
            ItemStorageManager.OnInventoryTableChanged += ListenSplitButton;
            ItemStorageManager.OnInventoryTableChanged += ListenUseButton;
            ItemStorageManager.OnInventoryTableChanged += ListenUpdateInventory;
            ItemStorageManager.OnRecordUpdated += ListenRecordUpdate;
            ItemStorageManager.OnRecordDelete += ListenRecordDelete;
            ItemStorageManager.OnInventoryResized += UpdateSlots;
            ChestController.OnChestOpened += ListenChestOpened;
            ContextMenuUIController.OnUseFinished += UpdateOnUse;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            OnSetActive -= ListenDestroyButton;
            OnSetActive -= ListenSplitButton;
            OnSetActive -= ListenUseButton;
            ItemStorageManager.OnInventoryTableChanged -= ListenSplitButton;
            ItemStorageManager.OnInventoryTableChanged -= ListenUseButton;
            ItemStorageManager.OnInventoryTableChanged -= ListenUpdateInventory;
            ItemStorageManager.OnRecordUpdated -= ListenRecordUpdate;
            ItemStorageManager.OnRecordDelete -= ListenRecordDelete;
            ItemStorageManager.OnInventoryResized -= UpdateSlots;
            ChestController.OnChestOpened -= ListenChestOpened;
            ContextMenuUIController.OnUseFinished -= UpdateOnUse;
        }

        private void ListenUseButton()
        {
            ListenUseButton(ActiveSlot);
        }

        private void ListenUseButton(SimpleUISlot obj)
        {
            if( !_useButton )return;
            // Enabled only with a selection the context menu reports as usable. OnClickData is
            // cast with as, so a payload that is not a record reaches CanUse as null.
            _useButton.interactable = obj != null && (SingletonMono<ContextMenuUIController>.Instance.CanUse(obj.OnClickData as ItemRecord));
        }

        private void ListenDestroyButton(SimpleUISlot activeSlot)
        {
            if( !_destroyButton )return;
            _destroyButton.interactable = activeSlot != null;
        }

        private void ListenSplitButton()
        {
            ListenSplitButton(ActiveSlot);
        }

        private void ListenSplitButton(SimpleUISlot obj)
        {
            if( !_splitButton )return;
            _splitButton.interactable = obj != null && (AutoSingletonMonoBehaviour<ItemStorageManager>.Instance.CanSplit(obj.OnClickData as ItemRecord));
        }

        private void ListenRecordDelete(ItemRecord record)
        {
            // Reacts only to records from the inventory storage, matched by handler id.
            if (record.HandlerId == AutoSingletonMonoBehaviour<ItemStorageManager>.Instance.inventoryStorage.HandlerId)
            {
                // The selection is dropped only when it refers to this exact record object; the
                // record's slot is then emptied, and a record with no SlotId leaves the grid
                // unchanged.
                if (ActiveSlot != null && ReferenceEquals(ActiveSlot.OnClickData as ItemRecord, record))
                    ActiveSlot = null;
                if (record.SlotId != null)
                    ClearSlot((int) record.SlotId);
            }
        }

        private void ListenRecordUpdate(ItemRecord obj)
        {
            if (obj.HandlerId == AutoSingletonMonoBehaviour<ItemStorageManager>.Instance.inventoryStorage.HandlerId)
                InitiazeSlot(obj);
        }

        private void UpdateOnUse(ItemRecord ir)
        {
            UpdateSlots();
        }
        
        private void ListenUpdateInventory()
        {
             UpdateSlots();
        }

        private void ListenChestOpened(ChestBase chest)
        {
            UpdateSlots();
        }

        public void CreateSlots()
        {
            UpdateSlots();
        }

        public void UpdateSlots()
        {
            // The rebuild order matters: clear the selection, empty every slot, top up to
            // INVENTORY_LIMIT slots, fill them from records, drop the surplus, register buttons,
            // then append the info slot. Records are sorted by SlotId; those without one sort
            // first and are skipped by InitiazeSlot.
            ActiveSlot = null;
            ItemRecord[] rec = AutoSingletonMonoBehaviour<ItemStorageManager>.Instance.inventoryStorage.AllRecords
                .OrderBy(x => x.SlotId).ToArray();

            for (int i = 0; i < _inventorySlots.Count; i++)
                ClearSlot(i);

            for (int i = 0; i < ItemStorageManager.INVENTORY_LIMIT; i++)
                if (i >= _inventorySlots.Count)
                    Spawn();

            foreach (var r in rec)
                InitiazeSlot(r);

            // Removes slots at index INVENTORY_LIMIT or above that are still empty after filling,
            // so the grid shrinks back to the limit once the extra records are gone.
            DespawnExtras();

            // The button group receives only the item slots, because the info slot is added after
            // this call.
            _buttonGroup.Init(_inventorySlots.Select(x => x.GetComponent<GameButtonSpriteSwap>()).ToArray());
            SpawnInfoSlot();
        }

        private SimpleUISlot Spawn()
        {
            // Each spawned slot is cleared and given this controller as its drop handler before it
            // is used.
            GameObject item = AutoSingletonMonoBehaviour<SmartPool>.Instance.Spawn(_slotPrefab, _rootTransform,
                Vector3.one);
            SimpleUISlot slot = item.GetComponent<SimpleUISlot>();
            _inventorySlots.Add(slot);
            slot.Clear();
            slot.GetModule<DropUIModule>().SetHandler(this);
            return slot;
        }

        public void InitiazeSlot(ItemRecord record)
        {
            
            if (record == null || record.SlotId == null)
                return;

            SimpleUISlot slot = null;
            
            // An out-of-range SlotId appends one slot and uses it. For example, with 20 slots, a
            // record with SlotId 25 is drawn in the new slot at index 20.
            if (record.SlotId >= _inventorySlots.Count)
                slot = Spawn();
            else
                slot = _inventorySlots[(int) record.SlotId];

            if (slot == null)
            {
                return;
            }
            slot.Init(record.Count.ToString(), GameConveter.ToSprite(record.Name), Color.white);
            // Clicking selects the slot, which raises OnSetActive. The record is stored as the
            // slot's OnClickData, which the buttons and drops read back.
            slot.SetCallback((SimpleUISlot s, object data) => ActiveSlot = slot, record);

            IEquipable balance = null;
            if (EquipController.Instance != null)
            {
                balance = EquipController.Instance.GetBalance(record);
            }
            if (balance != null)
            {
                // Durability bar for equippable items: the fill is current durability over
                // maximum, so 30 of 60 gives 0.5, and a durability of 0 is drawn as full. Items
                // without equip data get an empty bar.
                float fill = (float) record.Durability / balance.Durability;
                if (record.Durability == 0)
                    fill = 1;

                slot.GetModule<ImageFillUIModule>().SetFill(fill);
            }
            else
            {
                slot.GetModule<ImageFillUIModule>().SetFill(0);
            }

            slot.GetModule<DoubleClickUIModule>().SetDoubleClick(() =>
            {

                // A double click uses the item through the context menu, with the type derived
                // from the record Id, and then clears the selection.
                var type = GameConveter.ToItemType(record.Id);
                
                {
                    SingletonMono<ContextMenuUIController>.Instance.Use(record, type);
                    ActiveSlot = null;
                }
            });
            
        }

        public void ClearSlot(int index)
        {
            if (index < _inventorySlots.Count)
            {
                _inventorySlots[index].Clear();
                _inventorySlots[index].GetModule<DropUIModule>().SetHandler(this);
            }
        }

        public void DespawnEmpty()
        {
            // Entries are set to null during the loop and removed afterwards, so indices do not
            // shift while iterating.
            for (int i = 0; i < _inventorySlots.Count; i++)
                if (_inventorySlots[i].IsEmpty)
                {
                    AutoSingletonMonoBehaviour<SmartPool>.Instance.Despawn(_inventorySlots[i].gameObject);
                    _inventorySlots[i] = null;
                }

            _inventorySlots.RemoveAll(x => x == null);
        }

        public void DespawnExtras()
        {
            for (int i = ItemStorageManager.INVENTORY_LIMIT; i < _inventorySlots.Count; i++)
                if (_inventorySlots[i].IsEmpty)
                {
                    AutoSingletonMonoBehaviour<SmartPool>.Instance.Despawn(_inventorySlots[i].gameObject);
                    _inventorySlots[i] = null;
                }

            _inventorySlots.RemoveAll(x => x == null);
        }

        public SimpleUISlot GetSlot(Func<SimpleUISlot, bool> predicate)
        {
            return _inventorySlots.FirstOrDefault(predicate);
        }

        public SimpleUISlot GetSlot(int index)
        {
            return _inventorySlots[index];
        }

        public void SetActiveSlot(ItemRecord rec)
        {
            // rec must be non-null, because ToString is called before any check; if no slot
            // matches, ActiveSlot becomes null.
            Debug.Log(rec.ToString());
            if (_inventorySlots != null)
                ActiveSlot = _inventorySlots.FirstOrDefault(x => (x.OnClickData as ItemRecord) == rec);
        }

        private void SpawnInfoSlot()
        {
            SimpleUISlot slot = null;
            // A new slot is always spawned and appended here, which gives the grid its trailing
            // info slot.
            if (slot == null)
            {
                var item = AutoSingletonMonoBehaviour<SmartPool>.Instance.Spawn(_slotPrefab,
                    _rootTransform,
                    Vector3.one);

                slot = item.GetComponent<SimpleUISlot>();
                slot.Clear();
                _inventorySlots.Add(slot);
            }

            slot.Clear();
            var usedSlots = AutoSingletonMonoBehaviour<ItemStorageManager>.Instance.inventoryStorage.SlotsCount;

            // Shows used slots over the limit, for example 22/20. Above the limit the text turns
            // light red, since half red plus half white is (1, 0.5, 0.5, 1).
            slot.Init($"{usedSlots}/{ItemStorageManager.INVENTORY_LIMIT}", plusSprite, Color.white);

            if (usedSlots > ItemStorageManager.INVENTORY_LIMIT)
                slot.SetTextColor(Color.red/2f + Color.white/2f);

            slot.BackdroundColor = Color.clear;
            // Clicking the info slot opens the shop canvas and its shop menu instead of selecting
            // anything.
            slot.SetCallback((s1, data) =>                
            {
                GameUIManager.Instance.SetActiveController<ShopCanvasUIController>(true)
                    .SetActiveController<Shop.UI.ShopMenuUIController>(true).CreateSlots(1);
            });
        }

        public void ClearSlots()
        {
            ActiveSlot = null;
            // Despawns every pooled object under the root, including the info slot, then resets
            // the selection, the list and the button group.
            AutoSingletonMonoBehaviour<SmartPool>.Instance.DespawnAll(_rootTransform);
            _inventorySlots.Clear();
            _buttonGroup.Clear();
        }

        public void DeleteRecord()
        {
            if (ActiveSlot == null){
                ListenDestroyButton(ActiveSlot);
                return;}

            ItemStorageManager.Delete(ActiveSlot.OnClickData as ItemRecord);
            ActiveSlot = null;
        }

        public void DeleteButton()
        {
            // Reuses an existing dialog host; otherwise it creates one and shows the confirmation
            // once the host exists.
            if (GameDialog.HasInstance)
                Show(true);
            else
                GameDialog.CreateInstance(this, () => Show(true));
        }

        public void SplitButton()
        {
            if (ActiveSlot == null)
            {
                ListenSplitButton(ActiveSlot);
                return;
            }

            ItemRecord rec = ActiveSlot.OnClickData as ItemRecord;
            // Splits off half the stack, rounded down by integer division; a stack of 7 splits off
            // 3.
            AutoSingletonMonoBehaviour<ItemStorageManager>.Instance.Split(rec, rec.Count / 2);
        }

        public void UseButton()
        {
            if (ActiveSlot == null)
            {
                ListenUseButton(ActiveSlot);
                return;
            }

            SingletonMono<ContextMenuUIController>.Instance.Use(ActiveSlot.OnClickData as ItemRecord);
        }

        public void Show(bool state)
        {
            // The confirm action deletes the selected record and hides the dialog. ActiveSlot is
            // read when the user confirms, not when the dialog opens.
            var dialog = GameDialog.Instance.GetDialog(GameDialog.Size.Small);
            dialog.SetActive(state);
            dialog.SetError("Confirmation", "Are you sure to destroy item?");
            dialog.SetActions(() =>
            {
                DeleteRecord();
                dialog.SetActive(false);
            });
            dialog.SetCancelText("Cancel");
        }

        //Move Items Inside inventory
        public void HandleDrop(SimpleUISlot dragObect, SimpleUISlot dropObject)
        {
            ItemRecord rec = dragObect.OnClickData as ItemRecord;
            // The target index is the drop slot's position in the grid list, which for slots
            // placed by UpdateSlots equals their SlotId; the record is then moved within the
            // inventory storage.
            int index = _inventorySlots.IndexOf(dropObject);
            Debug.Log("[InventoryUIController] -> HandleDrop " + rec);
            if (rec != null)
                AutoSingletonMonoBehaviour<ItemStorageManager>.Instance.Move(rec,
                    AutoSingletonMonoBehaviour<ItemStorageManager>.Instance.inventoryStorage, index);
        }
    }
}
