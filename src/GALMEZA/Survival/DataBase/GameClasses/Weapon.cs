/*
 * Serializable weapon item built on BaseItem with the IEquipable members. Damage, penetration,
 * attack type and attack rate have backing fields that Unity's serializer stores. The other values
 * are auto-properties, which that serializer leaves out, so they must be set in code.
 */
using System;
using GALMEZA.Survival.DataBase.GameClasses;
using GALMEZA.Survival.Enums;
using UnityEngine;

namespace GALMEZA.Survival.DataBase.GameClasses
{
	[Serializable]
	public  class Weapon : BaseItem, IEquipable
	{
		[SerializeField]
		private float _defensePenetration;
		public float _damage;

		[SerializeField]
		private AttackType _attackType;

		public EquipReference EquipReference { get; set; }
		public int Durability { get; set; }

		public float StaminaFactor { get; set; }

		[SerializeField]
		private float _attackRate;

		public Weapon():base()
		{
		}

		public float DefensePenetration
		{
			get
			{
				return _defensePenetration;
			}
			set
			{
				_defensePenetration = value;
			}
		}

		public float Damage
		{
			get
			{
				return _damage;
			}
			set
			{
				_damage = value;
			}
		}

		public AttackType AttackType
		{
			get
			{
				return _attackType;
			}
			set
			{
				_attackType = value;
			}
		}


		public float AimRadius
		{
			get;
			set;
		}

		public float AttackRange
		{
			get;
			set;
		}

		public float AttackRate
		{
			get
			{
				return _attackRate;
			}
			set
			{
				_attackRate = value;
			}
		}

		public int TargetLock { get; set; }

		/// <summary>
		/// Shows id, name, stack count, equip reference, damage and attack type; range, rate, aim
		/// radius and durability are left out.
		/// </summary>
		public override string ToString()
		{
			return
				$"[BaseItem: Id={Id}, Name={Name},   StackCount={StackCount}, EquipReference = {EquipReference}, Damage = {Damage},AttackType = {AttackType} ]";
		}
	}
}
