/*
 * Tame menu action, offered for a half-second interaction on an untamed animal whose health
 * Percents is under 0.05. Use opens the player canvas, the inventory menu and the item-transfer
 * panel in turn, and hands the SmartAITame to that panel as the item receiver.
 */
using GALMEZA.Portable;
using GALMEZA.Portable.Pool;
using GALMEZA.Survival.Environment;
using GALMEZA.Survival.Farm.UI;
using GALMEZA.Survival.Interact;
using GALMEZA.Survival.UI;
using UnityEngine;

namespace GALMEZA.Survival.AI.Tame {
    public class TameState : InteractableBase {
        public const float TameHealth = 0.05f;
        public SmartAITame Entity;
        public override float InteractTime => 0.5f;

        public override bool IsActive => Entity && IsTameEnabled;

        public bool IsTameEnabled => Entity && Entity.Health.Percents < TameHealth && !Entity.IsTamed;
        public override IconPath IconName    => IconPath.FeedIcon;
        public override string MenuName => "Tame";
        public override void Use() {
            Debug.Log("TameEnabled");

            OpenInventory();
        }

        public void OpenInventory() {
            var itemTransferUIController = GameUIManager.Instance.SetActiveController<PlayerCanvasUIController>(true).SetActiveController<InventoryMenuUIController>(true).SetActiveController<ItemTransferUIController>(true);
            itemTransferUIController.Initialize(Entity);
        }

    }
}
