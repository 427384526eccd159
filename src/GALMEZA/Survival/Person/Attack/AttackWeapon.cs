/*
 * Handles melee attacks. At the animation peak it casts the crosshair ray for an environment
 * object and adds up damage from the equipped weapon, the player's base damage and any equipped
 * supply. It applies that damage together with defense penetration. A successful hit then raises
 * the attack signal, wears the weapon by one durability point, spawns hit particles and shows the
 * target's health. A separate coroutine counts down the weapon's attack rate and posts a recharge
 * tip each frame.
 */
using GALMEZA.Portable.Singletons;
using GALMEZA.Survival.DataBase.GameClasses;
using GALMEZA.Survival.Enums;
using GALMEZA.Survival.Environment;
using GALMEZA.Survival.Person.Equip;
using GALMEZA.Survival.Tips;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GALMEZA.Survival.Person.Attack
{
    public class AttackWeapon : AttackWeaponBase
    {
        public override AttackType Type { get { return AttackType.Melee; } }

        public override IEnumerator WaitForRecharge(Animator Animator, Weapon weapon)
        {
            // A missing weapon or an attack rate of zero ends the coroutine at once, so the caller
            // waits no frames.
            if(weapon == null)
            {
                yield break;
            }

            if(weapon.AttackRate == 0)
            {
                yield break;
            }

            var time = 0f;

            // Adds frame time each yield until it reaches AttackRate; with AttackRate 1.5 and 0.5
            // seconds elapsed the tip reads 1.
            while(time < weapon.AttackRate)
            {
                TipsManager.Instance.AddTip("Weapon is Recharging. " + (weapon.AttackRate - time), 3f, 0);
                time += Time.deltaTime;
                yield return null;
            }
        }

        public override void OnPeak(Ray ray)
        {            
            Debug.DrawRay(ray.origin, ray.direction, Color.black, 1);

            RaycastHit hit;
            var environmnet = PlayerAttack.GetHittedAll<EnvironmentObject>(ray, out hit);

            // Non-hitable targets stop here, before any damage, signal or durability loss.
            if (!environmnet || !environmnet.DamageReciever.IsHitable)
                return;

            var supply = SingletonMonoBehaviour<EquipController>.Instance.GetEquipedSupply(PlayerAttack.EquipedWeapon);

            // Example: weapon Damage 10, BaseDamage 2 and supply Damage 3 give 15.
            var damage = PlayerAttack.EquipedWeapon.Damage + PlayerAttack.BaseDamage;
            var defensePenetration = PlayerAttack.EquipedWeapon.DefensePenetration;

            if (supply != null)
            {
                damage += supply.Damage;
                defensePenetration += supply.DefensePenetration;
            }

            environmnet.DamageReciever.GetDamage(damage, defensePenetration, PlayerAttack.transform, hit.collider);
            _attackSignal?.Fire(EventConstants.Attack.ATTACK, environmnet.Balance.Id.ToString(), PlayerAttack.EquipedWeapon.Id.ToString());

            SingletonMonoBehaviour<EquipController>.Instance.Disdurable(PlayerAttack.EquipedWeaponDurability, PlayerAttack.EquipedWeapon, 1);

            if (environmnet.Effector)
            {
                environmnet.Effector.SpawnParticles(hit);
            }

            TargetInfoUIController.Instance.SetInto(environmnet.DamageReciever.Health.Percents,
                            environmnet.Balance.DisplayName);
        }
    }

}
