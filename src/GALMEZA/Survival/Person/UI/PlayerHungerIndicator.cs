/*
 * Hunger bar indicator built on PlayerBaseIndicator: while enabled, player-start and hunger-change
 * events drive the base class's OnPlayerStart and UpdateBar. It supplies the base with
 * FindEatable, which picks a food item that restores hunger.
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
    public class PlayerHungerIndicator : PlayerBaseIndicator
    {
        private void OnEnable()
        {
            PlayerStats.OnPlayerStart += OnPlayerStart;
            PlayerStats.OnHungerChange += UpdateBar;
        }

        private void OnDisable()
        {
            PlayerStats.OnPlayerStart -= OnPlayerStart;
            PlayerStats.OnHungerChange -= UpdateBar;
        }

        public override ItemRecord FindEatable()
        {
            // An item qualifies if its stack is non-empty, its type is Consumable and its Food
            // balance record has a positive FoodRegen.
            var records = AutoSingletonMonoBehaviour<ItemStorageManager>.Instance.inventoryStorage.FilteredRecords(x => x.Count > 0
                && GameConveter.ToItemType(x.Id) == ItemTypes.Consumable
                && DataBaseManager.BalanceDataBase.GetUltimateRecord<Food, UltimateData>(x.Id, balance => balance.Id == x.Id).FoodRegen > 0);
            // Returns the first match, or null when none match; if FilteredRecords returns null,
            // records?.Count is null rather than 0, so records?[0] also yields null.
            return records?.Count == 0 ?  null : records?[0];
        }
    }
}
