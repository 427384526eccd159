/*
 * Equipable supply item: BaseItem data plus combat values and durability. Penetration lives in a
 * private serialized field and damage in a public field, both behind properties; the remaining
 * values are auto-properties.
 */
using JetBrains.Annotations;
using GALMEZA.Survival.DataBase.GameClasses;
using GALMEZA.Survival.Enums;
using UnityEngine;

namespace GALMEZA.Survival.DataBase.GameClasses
{
	public class Supply : BaseItem, IEquipable
	{
		[SerializeField]
		private float _defensePenetration;
		public float _damage;

		public Supply() : base()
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

		public GALMEZA.Survival.Enums.AttackType AttackType
		{
			get;
			set;
		}
		
		public EquipReference EquipReference
		{
			get;
			set;
		}

		public int Durability { get; set; }
		public float StaminaFactor { get; set; }

		public float InteractDiscrease { get; set; }
	}
}
