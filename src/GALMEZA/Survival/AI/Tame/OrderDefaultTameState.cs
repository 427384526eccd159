/*
 * Order that releases a tamed animal from Stay by switching its state machine to Idle; it is
 * offered only while the animal is in Stay, the reverse of the Stay order.
 */
using GALMEZA.Survival.Interact;
#pragma warning disable 618

namespace GALMEZA.Survival.AI.Tame {
    public class OrderDefaultTameState : InteractableBase {
        public SmartAITame Entity;

        public override bool IsActive => Entity && Entity.IsTamed && Entity.Entity._Behaviour.CheckState(States.Stay);

        public override string MenuName => "Order: Default";

        public override IconPath IconName => IconPath.MenuIcon;
        public override void Use() {
            Entity.Entity._Behaviour.StateMachine.ChangeState(States.Idle);
        }
    }
}
