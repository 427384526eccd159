/*
 * Fires a pooled arrow from the bow as one attack in the player's attack system. CanStart refuses
 * to begin without equipped supply. OnBegin spawns the arrow prefab named after that supply at
 * ArrowDot. OnPeak aims along the crosshair attack ray, spends one supply and one durability step,
 * and launches the arrow. When the arrow reports what it struck, ArrowSendDamage applies weapon,
 * base and supply damage to the environment object and updates the target info display.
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
    public class BowAttack : AttackWeapon
    {
        public override AttackType Type
        {
            get { return AttackType.Bow; }
        }

        [Header("Bow")]
        public Transform ArrowDot;

        public Transform ArrowTarget;

        public ArrowScript activeArrow;

        public override bool CanStart(Animator animator)
        {
            // Shows a three-second notification and returns false when nothing is equipped to
            // shoot, so the attack never reaches OnBegin.
            var hasSupply = EquipController.Instance.GetEquipedSupply(PlayerAttack.EquipedWeapon) != null;
            if (!hasSupply)
            {
                TipsManager.Instance.AddTip("There is no Arrows equiped.", 3, TipsManager.TipType.Notification);
            }

            return hasSupply;
        }


        public override void OnBegin()
        {
            var supply = EquipController.Instance.GetEquipedSupply(PlayerAttack.EquipedWeapon);

            // The prefab is loaded from Resources under Items/ plus the supply name and parented
            // to ArrowDot, so it follows the bow until OnPeak detaches it.
            var arrowObject = SmartPool.Instance.Spawn(Resources.Load("Items/" + supply.Name) as GameObject, ArrowDot.position,
                                  ArrowDot.rotation, ArrowDot);
            activeArrow = arrowObject.GetComponent<ArrowScript>();
            if (activeArrow == null)
            {
                Debug.LogError("ArrowScript Not Found");
            }
        }

        public override bool PauseCondition()
        {
            // Feeds the IsAttackPaused animator flag on each player update, holding the draw while
            // the screen is touched.
            return CnControls.CnInputManager.GetButton("Screen Touch");
        }


        public override void OnPeak(Ray ray)
        {
            RaycastHit rh;
            var hited = PlayerAttack.GetHittedAll<EnvironmentObject>(CrossHairUIController.Instance.attackRay, out rh, 0.3f);
            activeArrow.transform.SetParent(null);
            // The hit point is kept in the target's local space, so it stays on the target if the
            // target moves; with no hit it is Vector3.zero.
            var targetPos = hited == null ? Vector3.zero : hited.transform.InverseTransformPoint(rh.point);
            Debug.Log("point" + targetPos);
            var supply = EquipController.Instance.GetEquipedSupply(PlayerAttack.EquipedWeapon);
            EquipController.Instance.DiscardSupply(supply, 1);
            EquipController.Instance.Disdurable(PlayerAttack.EquipedWeaponDurability,
                                         PlayerAttack.EquipedWeapon);
            activeArrow.LaunchTo(hited, targetPos, ArrowSendDamage);
        }

        public void ArrowSendDamage(Transform tr)
        {
            if (tr == null)
            {
                return;
            }

            var eo = tr.GetComponentInParent<EnvironmentObject>();
            if ((!eo) || !eo.DamageReciever.IsHitable)
            {
                Debug.LogError("EO == 0 | " + tr.gameObject.name);
                return;
            }

            var supply = EquipController.Instance.GetEquipedSupply(PlayerAttack.EquipedWeapon);
            // Supply is read again when the arrow lands. Example: weapon Damage 10, BaseDamage 2
            // and arrow Damage 5 give 17; if no supply is equipped by then, only 12 is dealt.
            var targetDmg = PlayerAttack.EquipedWeapon.Damage + PlayerAttack.BaseDamage;
            var targetDef = PlayerAttack.EquipedWeapon.DefensePenetration;
            if (supply != null)
            {
                targetDef += supply.DefensePenetration;
                targetDmg += supply.Damage;
            }

            eo.DamageReciever.GetDamage(targetDmg, targetDef, PlayerAttack.transform);
            _attackSignal?.Fire(EventConstants.Attack.ATTACK, eo.Balance.Id.ToString(), PlayerAttack.EquipedWeapon.Id.ToString());
            TargetInfoUIController.Instance.SetInto(eo.DamageReciever.Health.Percents, eo.Balance.DisplayName);
        }
    }
}
