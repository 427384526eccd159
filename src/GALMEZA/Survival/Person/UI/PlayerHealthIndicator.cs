/*
 * Health bar that follows PlayerStats health changes and suggests the first consumable in
 * inventory storage whose Food balance has HealthRegen above zero.
 */
using GALMEZA.Portable.Singletons;
using GALMEZA.Reusable;
using GALMEZA.Servicies.Database;
using GALMEZA.Survival.DataBase;
using GALMEZA.Survival.DataBase.GameClasses;
using GALMEZA.Survival.Inventory;

namespace GALMEZA.Survival.Person.UI
{
    public class PlayerHealthIndicator : PlayerBaseIndicator
    {
        void OnEnable()
        {
            PlayerStats.OnPlayerStart += OnPlayerStart;
            PlayerStats.OnHealthChange += UpdateBar;
        }

        private void OnDisable()
        {
            PlayerStats.OnPlayerStart -= OnPlayerStart;
            PlayerStats.OnHealthChange -= UpdateBar;
        }

        public override ItemRecord FindEatable()
        {
            var all = AutoSingletonMonoBehaviour<ItemStorageManager>.Instance.inventoryStorage;
            // Looks up each record's Food balance by id and keeps only foods with positive
            // HealthRegen.
            var eatables = all.FilteredRecords(x =>
                x.Count > 0 && GameConveter.ToItemType(x.Id) == ItemTypes.Consumable &&
                DataBaseManager.BalanceDataBase.GetUltimateRecord<Food, UltimateData>(x.Id,
                    balance => balance.Id == x.Id).HealthRegen > 0);

            // Null or an empty result both give null; otherwise the first match.
            return eatables == null ? null : eatables.Count == 0 ? null : eatables[0];
        }
    }
}
