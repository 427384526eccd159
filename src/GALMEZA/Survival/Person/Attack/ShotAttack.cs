/*
 * A one-handed shooting attack. It will not start unless ammunition for the equipped weapon is
 * equipped. At the attack's peak it casts along the crosshair ray to damage an environment object,
 * then spends one round and some weapon durability. Every side effect happens only on a hit: a
 * miss, or a target that is not hitable, returns before any supply or durability is spent.
 */
using UnityEngine;
using GALMEZA.Portable.Singletons;
using GALMEZA.Reusable.Scriptable;
using GALMEZA.Survival.Person.Equip;
using GALMEZA.Survival.DataBase;
using GALMEZA.Survival.Enums;

namespace GALMEZA.Survival.Person.Attack
{
    public class ShotAttack : AttackWeapon
    {
        [Header("Shoot")]
        public SimpleAudioEvent _shootAudio;
        public AudioSource _attackAudioSource;

        public override AttackType Type
        {
            get { return AttackType.ShootOneHand; }
        }

        public override bool CanStart(Animator animator)
        {
            // Ammunition is whatever EquipController returns as the supply for the equipped
            // weapon; null means nothing fitting is equipped, so the attack is refused and a tip
            // is shown.
            bool haveSupply = SingletonMonoBehaviour<EquipController>.Instance.GetEquipedSupply(PlayerAttack.EquipedWeapon) != null;

            if (!haveSupply)
            {
                AutoSingletonMonoBehaviour<Tips.TipsManager>.Instance.AddTip("Wrong Supply Equiped.",3);
            }

            return haveSupply;
        }

        public override bool PauseCondition()
        {
            return CnControls.CnInputManager.GetButton("Screen Touch");
        }

        public override void OnPeak(Ray ray)
        {
            RaycastHit hit;
            // The ray passed in is not used; the hit test runs along the crosshair controller's
            // attackRay, and hit is filled so the damage collider and the particles can use it.
            var target = PlayerAttack.GetHittedAll<Environment.EnvironmentObject>((SingletonMonoBehaviour<CrossHair.CrossHairUIController>.Instance.attackRay), out hit);

            if (!target || !target.DamageReciever.IsHitable)
                return;

            var shootingEffectManager = SingletonMonoBehaviour<EquipController>.Instance.EquipVisualManager._weaponEquiped.GetComponent<ShootingWeapon>();

            if (shootingEffectManager)
            {
                StartCoroutine(shootingEffectManager.Flicker());
            }

            // Damage is the weapon's own damage plus the player's base damage, e.g. 10 + 5 = 15,
            // passed with the weapon's penetration and the collider that was hit.
            target.DamageReciever.GetDamage(PlayerAttack.EquipedWeapon.Damage+PlayerAttack.BaseDamage, PlayerAttack.EquipedWeapon.DefensePenetration, transform, hit.collider);
            _attackSignal?.Fire(EventConstants.Attack.ATTACK, target.Balance.Id.ToString(), PlayerAttack.EquipedWeapon.Id.ToString());
            
            var supply = SingletonMonoBehaviour<EquipController>.Instance.GetEquipedSupply(PlayerAttack.EquipedWeapon);
            

            // Exactly one round is removed per successful shot, and only after damage has been
            // applied.
            SingletonMonoBehaviour<EquipController>.Instance.DiscardSupply(supply, 1);
            SingletonMonoBehaviour<EquipController>.Instance.Disdurable(PlayerAttack.EquipedWeaponDurability, PlayerAttack.EquipedWeapon); 


            if (target.Effector)
            {
                target.Effector.SpawnParticles(hit);
            }


            if (SingletonMonoBehaviour<TargetInfoUIController>.Instance)
            {
                SingletonMonoBehaviour<TargetInfoUIController>.Instance.SetInto(target.DamageReciever.Health.Percents, target.Balance.DisplayName);
            }
            else
            {
                Debug.LogWarning("NO TargetInfoUIController");
            }


        }
    }

}
