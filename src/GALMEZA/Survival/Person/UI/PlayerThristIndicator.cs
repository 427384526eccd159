/*
 * Thirst bar indicator built on PlayerBaseIndicator: while enabled, player-start and thirst-change
 * events drive the base class's OnPlayerStart and UpdateBar. It supplies the base with
 * FindEatable, which picks an item that restores water.
 */
using GALMEZA.Portable.Singletons;
using GALMEZA.Reusable;
using GALMEZA.Servicies.Database;
using GALMEZA.Survival.DataBase;
using GALMEZA.Survival.DataBase.GameClasses;
using GALMEZA.Survival.Inventory;
using UnityEngine;

namespace GALMEZA.Survival.Person.UI
{
    public class PlayerThristIndicator : PlayerBaseIndicator
    {
        private void OnEnable()
        {
            PlayerStats.OnPlayerStart += OnPlayerStart;
            PlayerStats.OnThirstChange += UpdateBar;
        }

        private void OnDisable()
        {
            PlayerStats.OnPlayerStart -= OnPlayerStart;
            PlayerStats.OnThirstChange -= UpdateBar;
        }

        public override ItemRecord FindEatable()
        {
            // An item qualifies if its stack is non-empty, its type is Consumable and its Food
            // balance record has a positive WaterRegen.
            var records = AutoSingletonMonoBehaviour<ItemStorageManager>.Instance.inventoryStorage.FilteredRecords(x => x.Count > 0
                && GameConveter.ToItemType(x.Id) == ItemTypes.Consumable
                && DataBaseManager.BalanceDataBase.GetUltimateRecord<Food, UltimateData>(x.Id, balance => balance.Id == x.Id).WaterRegen > 0);
            // Returns the first match or null; a null result from FilteredRecords also ends as
            // null through the null-conditional index.
            return records?.Count == 0 ?  null : records?[0];
        }
    }
}
