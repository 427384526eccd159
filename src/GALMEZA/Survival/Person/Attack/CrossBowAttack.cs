/*
 * Fires a pooled bolt from the crossbow in the same way as the bow. CanStart requires equipped
 * supply, OnBegin spawns the bolt named after it at ArrowDot, and OnPeak launches it toward the
 * crosshair target, spending one supply and one durability step. ArrowSendDamage then adds up
 * weapon, base and supply damage and penetration, hits the environment object and updates the
 * target info. Unlike the bow, OnPeak spawns a bolt itself when none is ready, and it clears
 * activeArrow after each shot.
 */
using GALMEZA.Portable.Pool;
using GALMEZA.Portable.Singletons;
using GALMEZA.Survival.CrossHair;
using GALMEZA.Survival.Enums;
using GALMEZA.Survival.Environment;
using GALMEZA.Survival.Person.Attack;
using GALMEZA.Survival.Person.Equip;
using GALMEZA.Survival.Tips;
using UnityEngine;

namespace GALMEZA.Survival.Person.Attack
{
    public class CrossBowAttack : AttackWeapon
    {
        public override AttackType Type
        {
            get { return AttackType.Crossbow; }
        }

        [Header("Bow")]
        public Transform ArrowDot;

        public ArrowScript activeArrow;

        public override bool CanStart(Animator animator)
        {
            var hasSupply = EquipController.Instance.GetEquipedSupply(PlayerAttack.EquipedWeapon) != null;
            if (!hasSupply)
            {
                TipsManager.Instance.AddTip("There is no Bolts equiped.", 3, TipsManager.TipType.Notification);
            }

            return hasSupply;
        }


        public override void OnBegin()
        {
            var sup = EquipController.Instance.GetEquipedSupply(PlayerAttack.EquipedWeapon);

            var boltObject = SmartPool.Instance.Spawn("Items/" + sup.Name, ArrowDot.position,
                                       ArrowDot.rotation, ArrowDot);
            activeArrow = boltObject.GetComponent<ArrowScript>();
            if (activeArrow == null)
            {
                Debug.LogError("ArrowScript Not Found");
            }
        }

        public override bool PauseCondition()
        {
            return CnControls.CnInputManager.GetButton("Screen Touch");
        }


        public override void OnPeak(Ray ray)
        {
            RaycastHit rh;
            var hited = PlayerAttack.GetHittedAll<EnvironmentObject>(CrossHairUIController.Instance.attackRay, out rh, 0.3f);
            // If OnBegin never ran or left no bolt, one is spawned here so the shot still happens;
            // if spawning fails again, nothing is spent.
            if (!activeArrow)
            {
                OnBegin();
            }

            if (activeArrow)
            {
                activeArrow.transform.SetParent(null);
                var targetPos = hited == null ? Vector3.zero : hited.transform.InverseTransformPoint(rh.point);
                var supply = EquipController.Instance.GetEquipedSupply(PlayerAttack.EquipedWeapon);
                EquipController.Instance.DiscardSupply(supply, 1);
                EquipController.Instance.Disdurable(PlayerAttack.EquipedWeaponDurability,
                                             PlayerAttack.EquipedWeapon);
                activeArrow.LaunchTo(hited, targetPos, ArrowSendDamage);
                // Clearing the reference means that a later peak without a preceding OnBegin
                // spawns a new bolt instead of relaunching this one.
                activeArrow = null;
            }
        }

        public void ArrowSendDamage(Transform target)
        {
            if (target == null)
            {
                return;
            }

            var eo = target.GetComponentInParent<EnvironmentObject>();
            // Also guards against a missing DamageReciever; a target that is not hittable is
            // logged and takes no damage.
            if (eo == null || eo.DamageReciever == null || !eo.DamageReciever.IsHitable)
            {
                Debug.LogError("EO == 0 | " + target.gameObject.name);
                return;
            }

            // Example: weapon Damage 8, BaseDamage 2 and bolt Damage 6 give 16, and penetration is
            // the weapon's plus the bolt's. Supply is looked up at impact, after one unit was
            // already discarded.
            var dmg = PlayerAttack.EquipedWeapon.Damage + PlayerAttack.BaseDamage;
            var def = PlayerAttack.EquipedWeapon.DefensePenetration;
            var sup = EquipController.Instance.GetEquipedSupply(PlayerAttack.EquipedWeapon);
            if (sup != null)
            {
                def += sup.DefensePenetration;
                dmg += sup.Damage;
            }

            eo.DamageReciever.GetDamage(dmg, def, PlayerAttack.transform);
            _attackSignal?.Fire(EventConstants.Attack.ATTACK, eo.Balance.Id.ToString(), PlayerAttack.EquipedWeapon.Id.ToString());
            TargetInfoUIController.Instance.SetInto(eo.DamageReciever.Health.Percents, eo.Balance.DisplayName);
        }
    }
}
