/*
 * Base for attack weapons. Subclasses must supply the recharge coroutine and the peak hit. They
 * may override begin, end, the attack type and the pause and break checks, which default to
 * no-ops, Melee and false.
 */
using GALMEZA.Survival.DataBase.GameClasses;
using GALMEZA.Survival.Enums;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static UserControl;
using Zenject;

namespace GALMEZA.Survival.Person.Attack
{

    public abstract class AttackWeaponBase : MonoBehaviour
    {
        public PlayerAttack PlayerAttack;
        [Inject] protected AttackSignal _attackSignal;

        public virtual AttackType Type { get { return AttackType.Melee; } }
        /// <summary>
        /// An attack may start only while the player's animator has IsAttack false; the Animator
        /// argument is not read.
        /// </summary>
        public virtual bool CanStart(Animator Animator) { return !PlayerAttack.Animator.GetBool("IsAttack"); }

        public abstract IEnumerator WaitForRecharge(Animator Animator, Weapon weapon);

        public virtual void OnBegin() { }
        public abstract void OnPeak(Ray ray);
        public virtual void OnEnd() { }

        /// <summary>
        /// Пересечение торцевой линией для паузы
        /// </summary>
        public virtual bool PauseCondition() { return false; }
        /// <summary>
        /// Пересечение торцевой линией
        /// </summary>
        public virtual bool BreakCondition() { return false; }
    }

}
