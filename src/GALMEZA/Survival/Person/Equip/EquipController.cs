/*
 * Keeps the player's equipped items in a dedicated item storage and handles equipping,
 * auto-equipping crafted items, wear, armour damage reduction, ammunition matching and
 * unequipping. Item records move between the inventory storage and this storage through
 * ItemStorageManager. GetBalance turns each record's Id into its balance data, and most decisions
 * are made on that data. Changes are published through the static events OnRecordEquiped (equip or
 * removal, with a state flag) and OnEquipUpdated (durability or count changes). Listeners are
 * attached in OnEnable, including the visual controller's weapon handler when one is assigned.
 */
using GALMEZA.Patterns;
using GALMEZA.Portable.Singletons;
using GALMEZA.Servicies.Database;
using GALMEZA.Survival.DataBase;
using GALMEZA.Survival.DataBase.GameClasses;
using GALMEZA.Survival.Environment;
using GALMEZA.Survival.Enums;
using GALMEZA.Survival.Inventory;
using GALMEZA.Survival.SaveLoadModule;
using GALMEZA.Survival.Tips;
using System;
using System.Linq;
using UnityEngine;
using Zenject;

namespace GALMEZA.Survival.Person.Equip
{
    public class EquipController : SingletonMonoBehaviour<EquipController>, IArmourComplex
    {
        /// <summary>
        /// Equipped records live here; Equip chooses a slot by matching EquipReference, so each
        /// reference normally holds one record.
        /// </summary>
        public ItemStorage equipStorage = new ItemStorage(1, 20);
        public EquipVisualController EquipVisualManager;
        [Inject] private InventorySignal _inventorySignal;

        [ContextMenu("Init")]
        private void Reset()
        {
            EquipVisualManager = GetComponent<EquipVisualController>();
        }
        private void OnEnable()
        {
            ContextMenuUIController.OnCallEquip += Equip;
            ContextMenuUIController.OnTakeSupply += Equip;

            SaveController.OnLoad += Load;
            GALMEZA.Survival.Craft.CraftManager.OnItemTaked += AutoEquip;

            // The visual handler is attached only if EquipVisualManager is already assigned when
            // the component is enabled.
            if (EquipVisualManager)
                OnRecordEquiped += ProcessVisualController;
        }
        private void OnDisable()
        {
            ContextMenuUIController.OnCallEquip -= Equip;
            ContextMenuUIController.OnTakeSupply -= Equip;
      
            SaveController.OnLoad -= Load;
            GALMEZA.Survival.Craft.CraftManager.OnItemTaked -= AutoEquip;
            if (EquipVisualManager)
                OnRecordEquiped -= ProcessVisualController;
        }

        /// <summary>
        /// Runs after a craft. It uses the inventory record with the crafted Id and equips it if
        /// its slot is empty.
        /// </summary>
        private void AutoEquip(ItemRecord craftedRecord)
        {
            if (craftedRecord == null) return;
            var record = AutoSingletonMonoBehaviour<ItemStorageManager>.Instance.inventoryStorage.FilteredRecord(x => x.Id == craftedRecord.Id);

            if (record == null) return;
            var balance = GetBalance(record);

            if (balance == null) return;
            if (!IsEquiped(balance.EquipReference))
            {
                Equip(record, balance);
                return;
            }
            // For an occupied slot, only a backpack is replaced, and only when it adds more
            // inventory slots. For example, an equipped backpack with 10 bonus slots is replaced
            // by a crafted one with 12, but not by one with 8.
            if (balance.EquipReference == EquipReference.Backpack)
            {
                var craftedArmour = balance as Armour;
                var equipedArmour = GetEquiped(EquipReference.Backpack) as Armour;
                if (equipedArmour.BonusInventorySlots < craftedArmour.BonusInventorySlots)
                {
                    Equip(record, craftedArmour);
                }
            }
        }
        /// <summary>
        /// Only weapons change the visuals: equipping shows the weapon, and removal passes null.
        /// </summary>
        private void ProcessVisualController(ItemRecord equipedRecord, bool state, IEquipable balance)
        {
            if (!(balance is Weapon))
                return;
            EquipVisualManager.EquipWeapon(state ? (balance as Weapon) : null);
        }
        /// <summary>
        /// After a save loads, each stored record goes back through Equip. Because those records
        /// already belong to this storage, Equip only re-announces them, which rebuilds listener
        /// state.
        /// </summary>
        public void Load(int slot)
        {
            var res = equipStorage.AllRecords;
            if (res == null) return;
            foreach (var obj in res)
            {
                Equip(obj);
            }
        }
        public static event Action<ItemRecord, bool, IEquipable> OnRecordEquiped;
        public static event Action<ItemRecord, IEquipable> OnEquipUpdated;
        public void UpdateUIController()
        {
            foreach (var item in equipStorage.AllRecords)
            {
                OnEquipUpdated?.Invoke(item, GetBalance(item));
            }
        }

        /// <summary>
        /// Wears an item by value. A record with durability at or below zero is first reset to the
        /// balance durability. For example, 0 becomes 100 and then 99, and the change is saved.
        /// </summary>
        public void Disdurable(ItemRecord record, IEquipable balanceItem = null, int value = 1)
        {
            if (balanceItem == null) return;
            if(record.Durability <= 0)
            {
                record.Durability = balanceItem.Durability;
                Debug.Log(" balanceItem.Durability = " + balanceItem.Durability);
            }
            record.Durability -= value;   
            // A broken item loses one from its stack. When the stack is used up, another inventory
            // record with the same Id is equipped if one exists; otherwise removal is announced.
            // That path returns before OnEquipUpdated.
            if (record.Durability <= 0)
            {
                ItemStorageManager.Discard(record, 1);

                SingletonMono<ItemsLogManager>.Instance.AddLogLoosed(record, " broken.");
                if (record.Count <= 0)
                {
                    var anotherRecord = AutoSingletonMonoBehaviour<ItemStorageManager>.Instance.inventoryStorage.AllRecords.FirstOrDefault(x => x.Id == record.Id);
                    if (anotherRecord != null)
                        Equip(anotherRecord);
                    else
                        DestroyEquipment(record);
                    return;
                }
            }
            else
                DataBaseManager.GameDataBase.UpdateSingle(record);
            OnEquipUpdated?.Invoke(record, balanceItem);
        }
        /// <summary>
        /// Use only for default choise
        /// </summary>
        /// <param name="supply"></param>
        /// <param name="count"></param>
        public void DiscardSupply(Supply supply, int count)
        {
            if (supply == null)
            {
                Debug.LogError("[PlayerEquip] Try To Discard All Supply");
                return;
            }
            // Removes one unit of the equipped supply matching the given balance entry. Removal is
            // announced when the count reaches zero; otherwise listeners get the new count.
            var record = equipStorage.FilteredRecord(x => x.Id == supply.Id);
            if (record == null) return;
            ItemStorageManager.Discard(record, 1);
            if(record.Count == 0)
                DestroyEquipment(record);
            else
                OnEquipUpdated?.Invoke(record, supply);
        }
        /// <summary>
        /// Takes each equipped armour's DamageAbsorption off its durability and saves each record.
        /// The amount of damage is not used beyond the zero check.
        /// </summary>
        public void DisdurableArmour(int damage)
        {
            if (damage <= 0) return;
            foreach (var equipedRecord in equipStorage.AllRecords)
            {
                var balance = DataBaseManager.BalanceDataBase.GetRecord<Armour, UltimateData>(x => equipedRecord.Id == x.Id);
                if (balance != null)
                {
                    equipedRecord.Durability -= (int)balance.DamageAbsorption;
                    DataBaseManager.GameDataBase.UpdateSingle(equipedRecord);
                }
            }
            //equiped armour disdurability
        }

        /// <summary>
        /// Scales damage by penetration against total armour defense. Each armour then absorbs its
        /// DamageAbsorption in turn and loses the same amount of durability through Disdurable,
        /// which can break it.
        /// </summary>
        public float ReduceArmourDurability(float inputDamage, float inputPenetration = -1)
        {
            // Penetration -1 skips armour entirely, and 0 cancels the damage.
            if (inputPenetration == -1) return inputDamage;
            if (inputPenetration == 0) return 0;

            var equipedArmourRecords = equipStorage.AllRecords.Where
            (rec => GameConveter.ToItemType(rec.Id) == ItemTypes.Armour);

            var equipedArmourBalance = DataBaseManager.BalanceDataBase.GetTable<Armour, UltimateData>().Where
            (x => equipedArmourRecords.Any(z => z.Id == x.Id));

            float maxDeffense = equipedArmourBalance.Sum(x => x.Defense);
            // Clamp01 caps the ratio at 1. For example, penetration 5 against defense 10 halves
            // the damage, and penetration 20 leaves it whole.
            inputDamage *= Mathf.Clamp01(inputPenetration / maxDeffense);

            // Absorption stops once damage reaches zero, so later armour pieces are not worn.
            foreach (var equiped in equipedArmourRecords)
            {
                if (inputDamage <= 0) break;
                var balance = equipedArmourBalance.First(x => x.Id == equiped.Id);
                if (balance.DamageAbsorption <= 0) continue;
                Disdurable(equiped, balance, (int)balance.DamageAbsorption);
                inputDamage -= balance.DamageAbsorption;
            }

            // With a lower bound of 0, a negative remainder returns 0, and a positive one is
            // returned unchanged.
            return Mathf.Clamp(inputDamage, 0, inputDamage);
        }
        /// <summary>
        /// Same calculation as ReduceArmourDurability but without wearing armour. For example, 20
        /// damage with penetration 5 and defense 10 becomes 10; absorptions of 3 and 4 then leave
        /// 3.
        /// </summary>
        public float ReduceDamage(float inputDamage, float inputPenetration)
        {
            if (inputPenetration == -1) return inputDamage;
            if (inputPenetration == 0) return 0;

            var equipedArmourRecords = equipStorage.AllRecords.Where
            (rec => GameConveter.ToItemType(rec.Id) == ItemTypes.Armour);

            var equipedArmourBalance = DataBaseManager.BalanceDataBase.GetTable<Armour, UltimateData>().Where
            (x => equipedArmourRecords.Any(z => z.Id == x.Id));

            float maxDeffense = equipedArmourBalance.Sum(x => x.Defense);
            inputDamage *= Mathf.Clamp01(inputPenetration / maxDeffense);

            foreach (var balance in equipedArmourBalance)
            {
                if (inputDamage <= 0) break;
                inputDamage -= balance.DamageAbsorption;
            }

            return Mathf.Clamp(inputDamage, 0, inputDamage);
        }
        #region Balance
        /// <summary>
        /// Get Balance with ultimate link data
        /// </summary>
        /// <param name="record"></param>
        /// <returns></returns>
        public IEquipable GetBalance(ItemRecord record)
        {
            // The item type comes from the Id. Types other than armour, weapon and supply give
            // null.
            var itemType = GameConveter.ToItemType(record.Id);
            switch (itemType)
            {
                case ItemTypes.Armour:
                    return DataBaseManager.BalanceDataBase.GetUltimateRecord<Armour, UltimateData>(record.Id, x => x.Id == record.Id);
                case ItemTypes.Weapon:
                    return DataBaseManager.BalanceDataBase.GetUltimateRecord<Weapon, UltimateData>(record.Id, x => x.Id == record.Id);
                case ItemTypes.Supply:
                    return DataBaseManager.BalanceDataBase.GetUltimateRecord<Supply, UltimateData>(record.Id, x => x.Id == record.Id);
            }
            return null;
        }
        /// <summary>
        /// Checks whether any equipped record's balance uses this reference.
        /// </summary>
        public bool IsEquiped(EquipReference reference)
        {
            return equipStorage.AllRecords.Any(x => GetBalance(x).EquipReference == reference);
        }
        /// <summary>
        /// Returns the balance (not the record) of the first equipped item for the reference, or
        /// null.
        /// </summary>
        public IEquipable GetEquiped(EquipReference reference)
        {
            return equipStorage.AllRecords.Select(GetBalance).FirstOrDefault(balance => balance.EquipReference == reference);
        }
        #endregion
        public void Equip(ItemRecord obj) => Equip(obj, null);
        /// <summary>
        /// When no balance is passed, it is looked up from the record. Without a balance the item
        /// cannot be equipped.
        /// </summary>
        public void Equip(ItemRecord record, IEquipable equipable)
        {
            if (record == null)
            {
                Debug.LogWarning("[PlayerEquip] Cant Equip null");
                return;
            }
            if (equipable == null) equipable = GetBalance(record);
            if (equipable == null)
            {
                Debug.LogError("Equip System: No Equip reference");
                return;
            }
            // A record already in this storage is not moved again; equipping is only re-announced.
            if (record.HandlerId == equipStorage.HandlerId)
            {
                OnRecordEquiped?.Invoke(record, true, equipable);
                return;
            }

            // A record with durability 0 gets full balance durability before it is equipped.
            if (record.Durability == 0)
                record.Durability = equipable.Durability;

            // An item occupying the same EquipReference is announced as removed, and its slot is
            // reused so the new item takes its place.
            var existedEquipment = equipStorage.FilteredRecord(x => GetBalance(x).EquipReference == equipable.EquipReference);
            var freeSlotId = equipStorage.MinimalEmptySlotId;

            if (existedEquipment != null)
            {
                OnRecordEquiped?.Invoke(existedEquipment, false, GetBalance(existedEquipment));
                freeSlotId = existedEquipment.SlotId;
            }
           
            // Without a same-reference item, the lowest empty slot was chosen above.
            ItemStorageManager.Instance.Move(record, equipStorage, freeSlotId);
                     
            // The record is fetched again by Id after the move, and that fetched record is the one
            // reported to listeners and the signal.
            var newEquipment = equipStorage.FilteredRecord(x => x.Id == record.Id);
            OnRecordEquiped?.Invoke(newEquipment, true, equipable);
            _inventorySignal?.Fire(EventConstants.Inventory.EQUIP_ITEM, newEquipment.Id.ToString(), string.Empty);

            // A newly equipped weapon without a matching equipped supply loads the first matching
            // supply from the inventory. This recursion equips a supply, which is not a weapon, so
            // it stops there.
            if (GameConveter.ToItemType(newEquipment.Id) == ItemTypes.Weapon)
            {
                var weapon = equipable as Weapon;
                if (GetEquipedSupply(weapon) == null)
                {
                    var supplyRecord = GetInventorySupply(weapon);
                    if (supplyRecord != null)
                        Equip(supplyRecord);
                }
            }
        }
        //do not work
        public void Swap(ItemRecord record, ItemRecord equiped)
        {
            DestroyEquipment(record);
        }

        /// <summary>
        /// Returns the record to the inventories. Returns true when it fits entirely.
        /// </summary>
        public bool Unequip(ItemRecord record)
        {
            Debug.Log($"[EquipManager] Unequip {record}");
            var destackRest = ItemStorageManager.Instance.Add(record);// add to all inventories

            //if record cant be placed - divide it on equip and storage
            if (destackRest != null)
            {
                TipsManager.Instance.AddTip($"Cant unequip {destackRest.Name}");
                // When only part fits, the placed amount is taken off the equipped stack. For
                // example, count 10 with a rest of 4 removes 6, and 4 stay equipped.
                ItemStorageManager.Discard(record, record.Count - destackRest.Count);
                return false;
            }
            ItemStorageManager.Discard(record, record.Count);
            DestroyEquipment(record);
            return true;
        }
        /// <summary>
        /// Only announces removal with state false. It does not change either storage.
        /// </summary>
        public void DestroyEquipment(ItemRecord record)
        {
            OnRecordEquiped?.Invoke(record, false, GetBalance(record));
        }
        /// <summary>
        /// Returns the equipped supply. When a weapon is given, it returns null unless the attack
        /// types match.
        /// </summary>
        public Supply GetEquipedSupply(Weapon weapon = null)
        {
            var supplyRecord = equipStorage.FilteredRecord(x => GameConveter.ToItemType(x.Id) == ItemTypes.Supply);
            if (supplyRecord == null) return null;
            var supply = DataBaseManager.BalanceDataBase.GetUltimateRecord<Supply, UltimateData>(supplyRecord.Id, x => x.Id == supplyRecord.Id);
            if (weapon != null && supply.AttackType != weapon.AttackType)
                return null;
            return supply;
        }
        /// <summary>
        /// Scans inventory supplies in order and returns the first whose AttackType matches the
        /// weapon.
        /// </summary>
        public ItemRecord GetInventorySupply(Weapon weapon)
        {
            var supplyRecords = AutoSingletonMonoBehaviour<ItemStorageManager>.Instance.inventoryStorage.FilteredRecords
             (x => GameConveter.ToItemType(x.Id) == ItemTypes.Supply);

            Supply supply = null;
            foreach (var record in supplyRecords)
            {
                supply = DataBaseManager.BalanceDataBase.GetUltimateRecord<Supply, UltimateData>(record.Id, x => x.Id == record.Id);
                if (supply != null && supply.AttackType == weapon.AttackType)
                    return record;
            }

            // The message is logged only when the last supply examined had no balance entry, or
            // when there were no supplies at all.
            if (supply == null)
                Debug.Log("[PlayerEquip] There is no Supply with Type " + weapon.AttackType + " in Inventory; ");
            return null;
        }
    }
}
