/*
 * Order that puts a tamed, living animal into the Stay state; it is hidden while the animal is
 * already in Stay, so at most one of the two orders shows.
 */
using GALMEZA.Survival.Interact;
#pragma warning disable 618

namespace GALMEZA.Survival.AI.Tame {
    public class OrderStayTameState : InteractableBase {
        public SmartAITame Entity;
        public override bool IsActive => Entity && Entity.IsTamed && !Entity.IsDead && !Entity.Entity._Behaviour.CheckState(States.Stay);

        public override string MenuName => "Order: Stay";
        public override IconPath IconName => IconPath.MenuIcon;
        public override void Use() {
            Entity.Entity._Behaviour.StateMachine.ChangeState(States.Stay);
        }
    }
}
