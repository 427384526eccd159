/*
 * Keeps a set of helper event flags that other code can query through IsRecieved, turning game
 * events into flags that are added or removed. OnEnable subscribes to static UI, input,
 * interaction, inventory, craft, equip and level-up events, and OnDisable unsubscribes the same
 * set. Some handlers mirror a true/false state, adding and removing their flag. Others only add,
 * so those flags stay until RemoveEvent or Clean. Stat flags come from polling, not events: they
 * are checked only when an owner calls UpdateLoop, and that check only adds them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GALMEZA.Portable.Singletons;
using GALMEZA.Portable.UI;
using GALMEZA.Survival.Boating.GlobalMap;
using GALMEZA.Survival.Craft;
using GALMEZA.Survival.Craft.UI;
using GALMEZA.Survival.DataBase.GameClasses;
using GALMEZA.Survival.Environment;
using GALMEZA.Survival.HelperSystem.Data;
using GALMEZA.Survival.Interact;
using GALMEZA.Survival.Inventory;
using GALMEZA.Survival.Person;
using GALMEZA.Survival.Person.Equip;
using GALMEZA.Survival.Person.Level;
using GALMEZA.Survival.Shop.UI;
using GALMEZA.Survival.Tips;
using GALMEZA.Survival.UI;
using UnityEngine;

namespace GALMEZA.Survival.HelperSystem
{
    public class HelperEventListener : MonoBehaviour
    {
        /// <summary>
        /// Compared with each stat's Percents using &lt;=, so a value of exactly 0.2 already counts
        /// as low.
        /// </summary>
        private const float STATS_LOW_PERCENT = 0.2f;

        /// <summary>
        /// Used as a set: AddEvent never stores a duplicate, so a single Remove fully clears a
        /// flag.
        /// </summary>
        private List<HelperEventType> _recievedEvents = new List<HelperEventType>();
        /// <summary>
        /// Read only by DetectResources.
        /// </summary>
        private HelperDetectionData<EnvironmentObject> _resourceCache = new HelperDetectionData<EnvironmentObject>();

        /// <summary>
        /// Every subscription here must have a matching unsubscription in OnDisable, or the static
        /// events keep calling this component after it is disabled.
        /// </summary>
        private void OnEnable()
        {
            UIController.OnActivateHandler += ListenUIEvents;
            PlayerControllsUIController.OnSetCrouch += OnCrouchRecieved;
            PlayerControllsUIController.OnSetRun += OnRunRecieved;

            InteractionTrigger.OnInteractionEnable += ListenIntaractionStatus;
            ItemStorageManager.OnRecordUpdated += ListenRecordChanged;
            ItemStorageManager.OnRecordDelete += ListenRecordChanged;

            CraftCheckUIController.OnCraftInfoSet += ListenCraftSetInfo;
            CraftManager.OnCraftFinished += CraftFinished;
            EquipController.OnRecordEquiped += HandleWeaponEquip;
            PlayerLevelManager.OnLevelUp += OnLevelUpHandler;
        }

        private void ListenRecordChanged(ItemRecord obj)
        {
            // Only changes to the player's inventory storage matter; changes to records in other
            // storages are ignored.
            if (obj.HandlerId == ItemStorageManager.Instance.inventoryStorage.HandlerId)
            {
                var storageItems = ItemStorageManager.Instance.inventoryStorage.AllRecords;
                // Rescans the whole inventory rather than just the changed record, so deleting the
                // last armour or weapon clears the flag. It stops at the first match.
                for (int i = 0; i < storageItems.Count; i++)
                {
                    var isSuitableEquipable = storageItems[i].Id.ToItemType() == ItemTypes.Armour ||
                                              storageItems[i].Id.ToItemType() == ItemTypes.Weapon;
                    if (isSuitableEquipable)
                    {
                        AddEvent(HelperEventType.InventoryHasEquipableItem);
                        return;
                    }
                }

                // Reached only when no armour or weapon record remains in the inventory.
                RemoveEvent(HelperEventType.InventoryHasEquipableItem);
            }
        }

        private void OnDisable()
        {
            UIController.OnActivateHandler -= ListenUIEvents;
            PlayerControllsUIController.OnSetCrouch -= OnCrouchRecieved;
            PlayerControllsUIController.OnSetRun -= OnRunRecieved;
            InteractionTrigger.OnInteractionEnable -= ListenIntaractionStatus;
            ItemStorageManager.OnRecordUpdated -= ListenRecordChanged;
            ItemStorageManager.OnRecordDelete -= ListenRecordChanged;

            CraftCheckUIController.OnCraftInfoSet -= ListenCraftSetInfo;
            CraftManager.OnCraftFinished -= CraftFinished;
            EquipController.OnRecordEquiped -= HandleWeaponEquip;
            PlayerLevelManager.OnLevelUp -= OnLevelUpHandler;
        }

        public void AddEvent(HelperEventType recievedEvent)
        {
            if (!_recievedEvents.Contains(recievedEvent)) _recievedEvents.Add(recievedEvent);
        }

        public bool IsRecieved(HelperEventType eventType)
        {
            return _recievedEvents.Contains(eventType);
        }

        public void RemoveEvent(HelperEventType eventType)
        {
            // List.Remove drops only the first occurrence, which is enough because AddEvent keeps
            // entries unique.
            _recievedEvents.Remove(eventType);
        }

        /// <summary>
        /// Checks controller types in order and stops at the first match; other controller types
        /// are ignored. Flags go to the HelperController singleton's EventListener, not necessarily
        /// to this instance.
        /// </summary>
        private void ListenUIEvents(UIController controller, bool state)
        {
            if (controller is HudMenuUIContoller)
            {
                if (state)
                {
                    AutoSingletonMonoBehaviour<HelperController>.Instance.EventListener.AddEvent(
                        HelperEventType.InterfaceHudOpen);
                }
                else
                {
                    AutoSingletonMonoBehaviour<HelperController>.Instance.EventListener.RemoveEvent(
                        HelperEventType.InterfaceHudOpen);
                }

                return;
            }

            if (controller is CraftingMenuUIController)
            {
                if (state)
                {
                    AutoSingletonMonoBehaviour<HelperController>.Instance.EventListener.AddEvent(
                        HelperEventType.InterfaceCraftOpen);
                }
                else
                {
                    AutoSingletonMonoBehaviour<HelperController>.Instance.EventListener.RemoveEvent(
                        HelperEventType.InterfaceCraftOpen);
                }

                return;
            }

            if (controller is InventoryMenuUIController)
            {
                if (state)
                {
                    AutoSingletonMonoBehaviour<HelperController>.Instance.EventListener.AddEvent(
                        HelperEventType.InterfaceInventoryOpen);
                }
                else
                {
                    AutoSingletonMonoBehaviour<HelperController>.Instance.EventListener.RemoveEvent(
                        HelperEventType.InterfaceInventoryOpen);
                }

                return;
            }

            if (controller is GlobalMapUIController)
            {
                if (state)
                {
                    AutoSingletonMonoBehaviour<HelperController>.Instance.EventListener.AddEvent(
                        HelperEventType.OpenMap);
                }
                else
                {
                    AutoSingletonMonoBehaviour<HelperController>.Instance.EventListener.RemoveEvent(
                        HelperEventType.OpenMap);
                }
                return;
            }

            if (controller is ShopMenuUIController)
            {
                if (state)
                {
                    AutoSingletonMonoBehaviour<HelperController>.Instance.EventListener.AddEvent(
                        HelperEventType.InterfaceStoreOpen);
                }
                else
                {
                    AutoSingletonMonoBehaviour<HelperController>.Instance.EventListener.RemoveEvent(
                        HelperEventType.InterfaceStoreOpen);
                }
                return;
            }
        }

        [ContextMenu("Clean")]
        public void Clean()
        {
            _recievedEvents.Clear();
        }

        /// <summary>
        /// This component has no Update of its own; stats are checked only as often as an owner
        /// calls this.
        /// </summary>
        public void UpdateLoop()
        {
            CheckStats();
        }

        private void CheckStats()
        {
            // Skipped entirely while no PlayerStats instance exists.
            if (PlayerStats.Instance != null)
            {
                if (IsLowFood())
                {
                    AddEvent(HelperEventType.StatsLowFood);
                }

                // Health uses PlayerStats' own critical test rather than STATS_LOW_PERCENT.
                if (PlayerStats.Instance.IsCriticalHealth())
                {
                    AddEvent(HelperEventType.StatsLowHealth);
                }

                if (IsLowWarm())
                {
                    AddEvent(HelperEventType.StatsLowWarm);
                }

                if (IsLowWater())
                {
                    AddEvent(HelperEventType.StatsLowWater);
                }
            }
        }

        private bool IsLowWater()
        {
            return PlayerStats.Instance.Thirst.Percents <= STATS_LOW_PERCENT;
        }

        private bool IsLowFood()
        {
            return PlayerStats.Instance.Hunger.Percents <= STATS_LOW_PERCENT;
        }

        private bool IsLowWarm()
        {
            // The warmth flag is derived from the Energy stat.
            return PlayerStats.Instance.Energy.Percents <= STATS_LOW_PERCENT;
        }

        /// <summary>
        /// The bool is ignored, so any crouch toggle, on or off, adds the flag.
        /// </summary>
        private void OnCrouchRecieved(bool obj)
        {
            AddEvent(HelperEventType.Crouch);
        }

        private void OnRunRecieved(bool obj)
        {
            AddEvent(HelperEventType.Run);
        }

        private void HandleWeaponEquip(ItemRecord itemRecord, bool state, IEquipable balance)
        {
            // Only Weapon balances count; other IEquipable balances are ignored. Spear and Melee
            // share one flag, and other attack types set nothing.
            if (balance is Weapon weapon)
            {
                if (weapon.AttackType == Enums.AttackType.Bow)
                {
                    if (state)
                        AddEvent(HelperEventType.WeaponBowEquiped);
                    else
                        RemoveEvent(HelperEventType.WeaponBowEquiped);
                }
                else if (weapon.AttackType == Enums.AttackType.Fishing)
                {
                    if (state)
                        AddEvent(HelperEventType.WeaponFishingRodEquiped);
                    else
                        RemoveEvent(HelperEventType.WeaponFishingRodEquiped);
                }
                else if (weapon.AttackType == Enums.AttackType.Bucket)
                {
                    if (state)
                        AddEvent(HelperEventType.WeaponBucketEquiped);
                    else
                        RemoveEvent(HelperEventType.WeaponBucketEquiped);
                }
                else if (weapon.AttackType == Enums.AttackType.Spear ||
                         weapon.AttackType == Enums.AttackType.Melee)
                {
                    if (state)
                        AddEvent(HelperEventType.EquipMeleeWeapon);
                    else
                        RemoveEvent(HelperEventType.EquipMeleeWeapon);
                }
            }
        }

        private void ListenIntaractionStatus(bool state)
        {
            if (state)
            {
                AddEvent(HelperEventType.InteractionHasTarget);
            }
            else
            {
                RemoveEvent(HelperEventType.InteractionHasTarget);
            }
        }

        /// <summary>
        /// Never removed here; it stays set until RemoveEvent or Clean.
        /// </summary>
        private void CraftFinished()
        {
            AddEvent(HelperEventType.CraftFinished);
        }

        private void ListenCraftSetInfo(bool state)
        {
            if (state)
            {
                AddEvent(HelperEventType.CraftItemSelected);
            }
            else
            {
                RemoveEvent(HelperEventType.CraftItemSelected);
            }
        }

        private void OnLevelUpHandler(float level)
        {
            Debug.Log("[HelperListener] OnLevelUpHandler " + level);
            // The cast truncates, e.g. a level of 5.7 becomes 5 and adds LevelUp5; only case 5
            // adds anything.
            switch ((int) level)
            {
                case 2:

                    break;
                case 3:
                    break;
                case 4:
                    break;
                case 5:
                    AddEvent(HelperEventType.LevelUp5);

                    break;
                case 6:
                    break;
            }

            // Added on every level-up, whatever the level.
            AddEvent(HelperEventType.PlayerLevelUp);
        }

        private bool DetectResources(Collider col)
        {
            if (_recievedEvents.Contains(HelperEventType.InteractionHasTarget))
            {
                return false;
            }
            
            var resource = _resourceCache.GetResource(col);
            if (resource == null)
            {
                return false;
            }

            
            return false;
        }
    }
}
