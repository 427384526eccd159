/*
 * Makes the HasItemToEquip message available when the player can equip something. The tutorial
 * must be complete, the given scene must be active and the message must not have been shown. The
 * inventory storage must also hold at least one armour or weapon record, and the inventory menu
 * under the player canvas must be active in the hierarchy.
 */
using System.Collections.Generic;
using GALMEZA.Portable.Singletons;
using GALMEZA.Survival.DataBase.GameClasses;
using GALMEZA.Survival.HelperSystem;
using GALMEZA.Survival.HelperSystem.Data;
using GALMEZA.Survival.Inventory;
using GALMEZA.Survival.UI;
using GALMEZA.Survival.UI.Helper;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

namespace GALMEZA.Survival.HelperSystem.Conditions
{
    public class ConditionPlayerHasItemToEquip : AbstractHelperCondition
    {
        private string _sceneName;
        private List<int> _itemsToEquipID = new List<int>();

        public ConditionPlayerHasItemToEquip(string sceneName)
        {
            _sceneName = sceneName;
            _messageType = HelperMessageType.HasItemToEquip;
        }

        public override bool IsAvailable()
        {
            // The inventory scan in HasItem runs only after the cheaper tutorial, scene and shown
            // checks pass. The UI check runs last.
            return HelperController.Instance.IsTutorialComplete()
                   && SceneManager.GetActiveScene().name == _sceneName
                   && !HelperController.Instance.IsShowed(HelperMessageId)
                   && HasItem()
                   && IsInventoryInterface();
        }
        
        private bool IsInventoryInterface()
        {
            return GameUIManager.Instance.GetController<PlayerCanvasUIController>().GetController<InventoryMenuUIController>().gameObject.activeInHierarchy;
        }

        private bool HasItem()
        {
            // A null or empty record list skips the loop and leaves the result false.
            var state = false;

            var items = AutoSingletonMonoBehaviour<ItemStorageManager>.Instance.inventoryStorage.AllRecords;
            if (!items.IsNullOrEmpty())
            {
                for (int i = 0; i < items.Count; i++)
                {
                    // The result is overwritten on each record, so the break is what keeps a
                    // match. For records Resource, Weapon, Armour the loop stops at index 1 with
                    // true.
                    state = items[i].Id.ToItemType() == ItemTypes.Armour || items[i].Id.ToItemType() == ItemTypes.Weapon;

                    if (state)
                    {
                        break;
                    }
                }
            }

            return state;
        }
    }
}
