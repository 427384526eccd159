/*
 * A spear attack that takes all of its behaviour from AttackWeapon and only reports
 * AttackType.Spear as its type.
 */
using UnityEngine;
using GALMEZA.Survival.Environment;
using static Extensions;
using GALMEZA.Portable.Singletons;
using GALMEZA.Survival.Person.Equip;
using GALMEZA.Survival.Enums;
using System;
using Random = UnityEngine.Random;

namespace GALMEZA.Survival.Person.Attack
{
    public class SpearAttack : AttackWeapon
    {
        public override AttackType Type
        {
            get { return AttackType.Spear; }
        }
    }

}
