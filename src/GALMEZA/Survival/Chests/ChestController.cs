/*
 * Opens the chest UI for the chest that signals ChestBase.OnChestOpen, remembers it as
 * ActiveChest, and moves its stored items into the player's inventory on request.
 */
using System;
using System.Linq;
using GALMEZA.Portable.Singletons;
using GALMEZA.Survival.DataBase;
using GALMEZA.Survival.DataBase.GameClasses;
using GALMEZA.Survival.Inventory;
using GALMEZA.Survival.Chests.UI;
using GALMEZA.Survival.UI;
using UnityEngine;
using UnityEngine.UIElements;

namespace GALMEZA.Survival.Chests
{
    public class ChestController : SingletonMonoBehaviour<ChestController>
    {
        public ChestBase ActiveChest;
        [SerializeField] private ChestUIController _uiController;
        public static event Action<ChestBase> OnChestOpened;
        private void OnEnable()
        {
            ChestBase.OnChestOpen +=OpenUI;
        }

        private void OnDisable()
        {
            ChestBase.OnChestOpen -=OpenUI;
        }



        public void OpenUI(ChestBase chestBase)
        {
            // ActiveChest is assigned before the null check, so a null chest clears it without
            // opening anything.
            ActiveChest = chestBase;

            if(chestBase == null)
            {
                return;
            }

            // The player canvas, inventory and chest panels are all enabled before OnChestOpened
            // fires, so listeners can fill UI that is already visible.
            GameUIManager.Instance
            .SetActiveController<PlayerCanvasUIController>(true)
            .SetActiveController<InventoryMenuUIController>(true)
            .SetActiveController<ChestUIController>(true);
            OnChestOpened?.Invoke(chestBase);
        }

        public void TakeAll()
        {
            // Only item records whose HandlerId matches the active chest's save are collected, and
            // null handler ids are excluded. ActiveChest must be set.
            var records = DataBaseManager.GameDataBase.Table<ItemRecord>().Where(x=>x.HandlerId == ActiveChest.InstanceSave.HandlerId && x.HandlerId != null).ToList();
            var destroy = ItemStorageManager.Instance.Add(records);
            // Records listed in the result of Add are removed from the list, so they are not
            // passed to Delete; every other collected record is deleted.
            records.RemoveAll(x=> destroy.Contains(x));
            ItemStorageManager.Instance.Delete(records);
        }
    }
}
