/*
 * Equipment panel in which one UI slot per EquipReference shows what is worn there. Awake clears
 * every slot, subscribes to the equip controller's equip and update events and asks the controller
 * to refresh the panel. Each event then fills or clears the slot matching the item's
 * EquipReference. A filled slot shows the item sprite, its count when above one and a durability
 * bar, and clicking it unequips that record. Dropping an item on a slot equips it, and enabling or
 * disabling the panel raises OnSupermanSetActive with true or false.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using GALMEZA.Portable.UI;
using GALMEZA.Portable.Singletons;
using GALMEZA.Survival.DataBase;
using GALMEZA.Survival.DataBase.GameClasses;
using GALMEZA.Survival.Enums;
using GALMEZA.Survival.Inventory;
using GALMEZA.Portable.UI.Modules;

namespace GALMEZA.Survival.Person.Equip.UI
{
    public class EquipSystemUIController : UIController, ISlotDropHandler
    {
        [SerializeField]
        PairSimpleUISlotEquipReference[] _wearSlots;

        #region Pairs Editing Methods

        [ContextMenu("InitPairs")]
        public void InitPairs()
        {
            // Rebuilds the array with one pair per enum value in declaration order, replacing
            // existing pairs along with their slot and sprite assignments.
            var list = new List<PairSimpleUISlotEquipReference>();
            foreach(EquipReference val in Enum.GetValues(typeof(EquipReference)))
            {
                list.Add(new PairSimpleUISlotEquipReference{ Reference = val});
            }
            _wearSlots = list.ToArray();
        }
        [ContextMenu("InitDefaultSprites")]
        public void InitDefaultSprites()
        {
            foreach (var pair in _wearSlots)
            {
                // Pairs without a slot keep their current default sprite.
                if(pair.Slot)
                    pair.DefaultSprite = pair.Slot.SlotImage.sprite;
            }
        }
        #endregion

        #region Monobehaviour Methods

        public void Awake()
        {
            Init();
            EquipController.OnRecordEquiped += IndicateInterface;
            EquipController.OnEquipUpdated += IndicateInterface;

            if(SingletonMonoBehaviour<EquipController>.Instance)
                SingletonMonoBehaviour<EquipController>.Instance.UpdateUIController();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (OnSupermanSetActive != null)
            {
                OnSupermanSetActive(true);
            }
           
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            if (OnSupermanSetActive != null)
            {
                OnSupermanSetActive(false);
            }         
        }

        private void OnDestroy()
        {
            // The events are static, so without unsubscribing they would keep calling into this
            // destroyed panel.
            EquipController.OnRecordEquiped -= IndicateInterface;
            EquipController.OnEquipUpdated -= IndicateInterface;
        }

        #endregion
        private void IndicateInterface(ItemRecord record, bool state, IEquipable balance)
        {
            // An unequip event (state false) clears the slot for the item's EquipReference.
            if (state)
            {
                IndicateInterface(record, balance);
            }
            else
            {
                IndicateInterface(null, balance);
            }
        }
        public void Init()
        {
            foreach (var pair in _wearSlots)
            {
                if(pair == null)
                    continue;
                ClearSlot(pair);
            }
        }          
        
        public static event Action<bool> OnSupermanSetActive;
        #region Methods

        public void ClearSlot(PairSimpleUISlotEquipReference pair)
        {
            if(!pair.Slot)
                return;
            pair.Slot.Clear();
            // Resets to the default sprite with no text and DisabledColor, then registers this
            // panel as drop handler again so the empty slot keeps routing drops here.
            pair.Slot.Init(string.Empty, pair.DefaultSprite, DisabledColor);
            pair.Slot.GetModule<DropUIModule>().SetHandler(this);
        }

        [SerializeField]
        Gradient DurabilityGradient;

        [SerializeField]
        Color DisabledColor = Color.white;

        public void IndicateInterface(ItemRecord record, IEquipable balance)
        {
            // With duplicate references the first pair wins; a reference with no pair is logged
            // and ignored.
            var pair =  _wearSlots.FirstOrDefault(x => x.Reference == balance.EquipReference);
            if(pair == null)
            {
                Debug.LogError("Cant Show On Interface. Reference Slot Not Found. " + balance.EquipReference);
                return;
            }
            if(record != null)
            {
                pair.Slot.Init(record.Count > 1 ? record.Count.ToString() : string.Empty, record.Name.ToSprite(), Color.white);
                // The callback captures this record, so a click unequips exactly the item shown.
                pair.Slot.SetCallback((s, o) => 
                {
                    SingletonMonoBehaviour<EquipController>.Instance.Unequip(record);
                }, record);

                // Fill is current over maximum durability: 30 of 60 fills half the bar and colours
                // it from the gradient at 0.5. Zero over zero gives NaN, which leaves the bar as
                // it was.
                var durability = record.Durability / (float)balance.Durability;
                if(!float.IsNaN(durability))
                {
                    var imageFillModule = pair.Slot.GetModule<ImageFillUIModule>();
                    imageFillModule.SetFill(durability);
                    imageFillModule.SetFillColor(DurabilityGradient.Evaluate(durability));
                }
                pair.Slot.GetModule<DropUIModule>().SetHandler(this);
            }
            else
            {
                ClearSlot(pair);
            }
        }

        public void HandleDrop(SimpleUISlot slot, SimpleUISlot dropObject)
        {
            // The record comes from the slot argument's click data, and anything that is not an
            // ItemRecord is ignored. After equipping, the inventory table change is announced.
            var record = slot.OnClickData as ItemRecord;
            if(record != null)
            {
                SingletonMonoBehaviour<EquipController>.Instance.Equip(record);
                ItemStorageManager.CallInventoryTableChanged();
            }
        }

        #endregion

        #region UI Component
        [Serializable]
        public class PairSimpleUISlotEquipReference
        {
            public EquipReference Reference;
            public SimpleUISlot Slot;
            public Sprite DefaultSprite;
        }
        #endregion
    }
}
