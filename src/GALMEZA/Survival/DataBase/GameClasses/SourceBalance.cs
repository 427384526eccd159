/*
 * Holds the tuning numbers for one resource source, such as its health, defence, experience and
 * timings, in private serialized fields behind plain get/set properties. Unity's serializer stores
 * the fields, while code reads and writes the properties; no property checks or converts its
 * value.
 */
using System;
using UnityEngine;


namespace GALMEZA.Survival.DataBase.GameClasses
{
	[Serializable]
	public class SourceBalance
	{
		[SerializeField]
		public int BalanceVersion;

		[SerializeField]
		private string _sourceName;
		[SerializeField]
		private string _displayName;
		
		
		[SerializeField]
		private float _foodChain;

		[SerializeField]
		private float _defence;

		[SerializeField]
		private float _damageAbsorption;
		[SerializeField]
		private float _experience;
		
		[SerializeField]
		private float _interactTime;

		[SerializeField]
		private float _respawnTime;

		[SerializeField]
		private float _dropPeriod;

		
		[SerializeField]
		private int _maxHealth;

		public SourceBalance()
		{
		}


		public string SourceName
		{
			get
			{
				return _sourceName;
			}
			set
			{
				_sourceName = value;
			}
		}

		/// <summary>
		/// Id has no serialized backing field, so unlike the other values it is not stored by
		/// Unity's serializer.
		/// </summary>
		public int Id { get; set; }

		public int MaxHealth { 
			get => _maxHealth;
			set => _maxHealth = value;
		}

		public float Defence { 
			get => _defence;
			set => _defence = value;
		}

		public float DamageAbsorption { 
			get => _damageAbsorption;
			set => _damageAbsorption = value;
		}


		public string DisplayName
		{
			get
			{
				return _displayName;
			}
			set
			{
				_displayName = value;
			}
		}

		public float DropPeriod
		{
			get
			{
				return _dropPeriod;
			}
			set
			{
				_dropPeriod = value;
			}
		}

		public float RespawnTime
		{
			get
			{
				return _respawnTime;
			}
			set
			{
				_respawnTime = value;
			}
		}

		public float InteractTime
		{
			get
			{
				return _interactTime;
			}
			set
			{
				_interactTime = value;
			}
		}

		public float FoodChain
		{
			get
			{
				return _foodChain;
			}
			set
			{
				_foodChain = value;
			}
		}

		public float Experience
		{
			get
			{
				return _experience;
			}
			set
			{
				_experience = value;
			}
		}

		/// <summary>
		/// Only health, defence, damage absorption and food chain appear; names, version, timings
		/// and experience are left out.
		/// </summary>
		public override string ToString()
		{
			return  
				$"HP: {MaxHealth}, Defence: {Defence}, DamageAbsorption: {DamageAbsorption} "+
				$"FoodChain : {FoodChain} ";
		}
	}
}
