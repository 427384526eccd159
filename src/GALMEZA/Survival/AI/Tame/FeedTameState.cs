/*
 * Feed menu action for a tamed animal, offered while the animal is alive and its health Percents
 * is under 0.3 or its hunger Percents is under 0.8. Use adds 40 health and 500 hunger, then raises
 * OnFeed.
 */
using GALMEZA.Services.Analytics;
using GALMEZA.Survival.Interact;
using UnityEngine;

namespace GALMEZA.Survival.AI.Tame {
    public class FeedTameState : InteractableBase {
        public SmartAITame Entity;
        public static event System.Action<SmartAITame> OnFeed;
        public override bool IsActive => Entity && IsFeedEnabled;
        public bool IsFeedEnabled => Entity.IsTamed && !Entity.IsDead && (Entity.Health.Percents < 0.3f || Entity.Hunger.Percents < 0.8f);

        public override IconPath IconName    => IconPath.FeedIcon;
        public override string MenuName => "Feed";
        public override void Use() {

            AnalyticsService.SendEvent("Game", "AnimalFeed", "0");

            Entity.Health.CurrentValue += 40;
            Entity.Hunger.CurrentValue += 500;
            OnFeed?.Invoke(Entity);
        }


    }
}
