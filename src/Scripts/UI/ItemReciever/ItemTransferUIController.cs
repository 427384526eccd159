/*
 * Single-slot drop target that hands items to an IGameItemReciver one unit at a time. Initialize
 * stores the receiver, shows a tip and spawns the slot. A drop or a MoveItem call discards one
 * unit of the dragged or selected inventory record, notifies the receiver and redraws the slot.
 * Deactivation clears the receiver, so later drops only log an error.
 */
using System.Collections.Generic;
using System.Linq;
using GALMEZA.Patterns;
using GALMEZA.Portable.Pool;
using GALMEZA.Portable.Singletons;
using GALMEZA.Portable.UI;
using GALMEZA.Portable.UI.Modules;
using GALMEZA.Survival.DataBase.GameClasses;
using GALMEZA.Survival.Inventory;
using GALMEZA.Survival.UI;
using UnityEngine;
using UnityEngine.UI;

namespace GALMEZA.Survival.Farm.UI
{
    public class ItemTransferUIController : UIController, ISlotDropHandler
    {
        [SerializeField] private Transform _rootTransform;
        [SerializeField] private GameObject _slotPrefab;
        public Text                         ReciverTipText;
        public IGameItemReciver             ActiveItemReciver;
        [SerializeField] private List<SimpleUISlot> inventorySlots = new List<SimpleUISlot>();
        
        public static event System.Action OnItemMoved = ()=>
            {
                Debug.Log("Move Item");
            };

        /// <summary>
        /// Closing drops the receiver reference, so Initialize must be called again before any
        /// further transfer.
        /// </summary>
        public override void OnActivate(bool state)
        {
            if (!state)
                ActiveItemReciver = null;
        }

        public void Initialize(IGameItemReciver reciver)
        {
            ActiveItemReciver = reciver;
            ReciverTipText.text = $"Place {reciver.DefautIconName().InsertSymbol(' ')} here.";
            SpawnSlot(reciver);
        }

        public void SpawnSlot(IGameItemReciver reciver)
        {
            ClearSlots();
            var item = AutoSingletonMonoBehaviour<SmartPool>.Instance.Spawn(_slotPrefab, _rootTransform, Vector3.one);
            SimpleUISlot slot = item.GetComponent<SimpleUISlot>();
            inventorySlots.Add(slot);
            slot.Clear();
            if (reciver.IsReciverActive())
            {
                // The slot's look depends on the receiver's state. An active receiver gets an
                // unlabeled dim icon, since Color.gray/2 is (0.25, 0.25, 0.25, 0.5); an inactive
                // one shows "1" in white.
                slot.Init(string.Empty, GameConveter.ToSprite(reciver.DefautIconName()), Color.gray/2f);
            }
            else
            {
                slot.Init("1", GameConveter.ToSprite(reciver.DefautIconName()), Color.white);
            }
            slot.GetModule<DropUIModule>().SetHandler(this);
        }

        public void MoveItem()
        {
            // Reads the inventory's shared selection. ActiveItemReciver must be set, because it is
            // dereferenced without a check.
            var rec = InventoryUIController.ActiveSlot?.OnClickData as ItemRecord;
            if (rec == null)
            {
                Debug.LogError("Cant Add All Record.");
                return;
            }
            // As with a drop, only a record whose name the receiver accepts while it is active.
            if (!ActiveItemReciver.CheckName(rec.Name) || !ActiveItemReciver.IsReciverActive())
            {
                return;
            }

            // Exactly one unit leaves the inventory per transfer, and the slot is rebuilt to show
            // the receiver's new state.
            ItemStorageManager.Discard(rec, 1);
            ActiveItemReciver.ItemMoved();
            SpawnSlot(ActiveItemReciver);
        }
        
        public void ClearSlots()
        {
            // Despawns only the first slot, if any; this view holds a single slot.
            AutoSingletonMonoBehaviour<SmartPool>.Instance.Despawn(inventorySlots.FirstOrDefault()?.gameObject);
            inventorySlots.Clear();
        }

        public void HandleDrop(SimpleUISlot dragObect, SimpleUISlot dropObject)
        {
            // Unity's bool conversion guards against a missing or destroyed drag object.
            ItemRecord rec = dragObect ? dragObect.OnClickData as ItemRecord : null;
            if (rec == null)
                Debug.Log("[Item Reciever UI Controller] -> UpdateButtons All");

            if (ActiveItemReciver == null)
            {
                Debug.LogError("[ItemRecieverUIController] -> No Active Reciever");
                return;
            }

            // A transfer needs a record, a name the receiver accepts and an active receiver;
            // otherwise the drop does nothing.
            var res = rec != null && ActiveItemReciver.CheckName(rec.Name) && ActiveItemReciver.IsReciverActive();

            if (res)
            {
                ItemStorageManager.Discard(rec, 1);
                ActiveItemReciver.ItemMoved();
                SpawnSlot(ActiveItemReciver);
            }
        }
    }
}
