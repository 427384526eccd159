/*
 * Shows the basic helper message, then points its highlight at an inventory item the player can
 * equip. Execute runs the base action, which already raises completion, and starts a coroutine on
 * the HelperController because this class is not a MonoBehaviour. After a short real-time wait,
 * SetupHighlight finds the first matching inventory slot and moves the highlight background and
 * gesture there.
 */
using System.Collections;
using System.Collections.Generic;
using GALMEZA.Portable.Singletons;
using GALMEZA.Survival.DataBase.GameClasses;
using GALMEZA.Survival.HelperSystem.Data;
using GALMEZA.Survival.HelperSystem.Utils;
using GALMEZA.Survival.UI;
using UnityEngine;


namespace GALMEZA.Survival.HelperSystem.Actions
{
    public class ActionPlayerHasItemToEquip : ActionBasic
    {
        private GALMEZA.Portable.UI.SimpleUISlot _inventorySlot;

        public ActionPlayerHasItemToEquip(System.Action<HelperMessageType> callback, HelperMessageType messageType) 
            : base (callback, messageType)
        {
        }

        public override void Execute()
        {
            base.Execute();

            AutoSingletonMonoBehaviour<HelperController>.Instance.StartCoroutine(SetupCoroutine());
        }

        IEnumerator SetupCoroutine()
        {
            // Uses a real-time wait, so a timeScale of 0 does not hold it back.
            yield return new WaitForSecondsRealtime(0.1f);
            SetupHighlight();
        }

        void SetupHighlight()
        {
            var controller = AutoSingletonMonoBehaviour<HelperController>.Instance.UIController;
            var itemsIds = HelperUtils.GetCanEquipItemsID();
            var invController = GameUIManager.Instance.GetControllerRecursive<InventoryUIController>();
            // With no inventory controller, or no matching slot below, the highlight stays where
            // it was.
            if (!invController)
                return;
            // A slot matches when its click data is an ItemRecord whose Id is in the list of
            // equippable items.
            _inventorySlot = invController.GetSlot(x => x.OnClickData is ItemRecord record && itemsIds.Contains(record.Id));

            if(_inventorySlot)
            {
                controller.HighlightBG.position = _inventorySlot.transform.position;
                controller.GestureRoot.position = _inventorySlot.transform.position;
            }
        }
    }
}
