/*
 * Uses a bucket on the drop under the crosshair. A sphere cast of radius 0.3 that also hits
 * trigger colliders looks for a DropBase, and only an active drop is collected and costs the
 * bucket one durability step.
 */
using GALMEZA.Portable.Singletons;
using GALMEZA.Survival.CrossHair;
using GALMEZA.Survival.Enums;
using GALMEZA.Survival.Environment;
using GALMEZA.Survival.Interact;
using GALMEZA.Survival.Person.Attack;
using GALMEZA.Survival.Person.Equip;
using UnityEngine;

namespace GALMEZA.Survival.Person.Attack
{
    public class BucketAttack : AttackWeapon
    {
        public override AttackType Type
        {
            get { return AttackType.Bucket; }
        }

        public override void OnPeak(Ray ray)
        {
            RaycastHit rh;
            var hited = PlayerAttack.GetHitted<DropBase>(CrossHairUIController.Instance.attackRay, out rh, 0.3f,
                                                         qi: QueryTriggerInteraction.Collide);
            // When no drop is in range, the peak ends with only a log line.
            if (!hited)
            {
                Debug.Log("drop not found");
                return;
            }

            // An inactive drop is ignored and uses no durability.
            if (hited.IsActive)
            {
                hited.GetDrop();
                EquipController.Instance.Disdurable(PlayerAttack.EquipedWeaponDurability,
                                             PlayerAttack.EquipedWeapon);
            }
        }
    }
}
