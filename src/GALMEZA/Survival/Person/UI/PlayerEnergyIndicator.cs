/*
 * Energy bar that follows PlayerStats energy changes and suggests the first owned consumable whose
 * Food balance has EnergyRegen above zero.
 */
using System.Linq;
using GALMEZA.Reusable;
using GALMEZA.Servicies.Database;
using GALMEZA.Survival.DataBase;
using GALMEZA.Survival.DataBase.GameClasses;
using UnityEngine;

namespace GALMEZA.Survival.Person.UI
{
    public class PlayerEnergyIndicator : PlayerBaseIndicator
    {
        void OnEnable()
        {
            // Static events are subscribed only while enabled, so a disabled or destroyed bar is
            // not updated.
            PlayerStats.OnPlayerStart += OnPlayerStart;
            PlayerStats.OnEnergyChange += UpdateBar;
        }

        private void OnDisable()
        {
            PlayerStats.OnPlayerStart -= OnPlayerStart;
            PlayerStats.OnEnergyChange -= UpdateBar;
        }

        public override ItemRecord FindEatable()
        {
            // Reads the game database's ItemRecord table, not the inventory storage the base class
            // uses.
            var all = DataBaseManager.GameDataBase.Table<ItemRecord>();
            var eatables = all.Where(x =>
                x.Count > 0 && GameConveter.ToItemType(x.Id) == ItemTypes.Consumable &&
                DataBaseManager.BalanceDataBase.GetRecord<Food, UltimateData>(balance => balance.Id == x.Id).EnergyRegen > 0
            ).ToArray();
            
            if (eatables == null) return null;
            return eatables.Length == 0 ? null : eatables[0];
        }
    }
}
