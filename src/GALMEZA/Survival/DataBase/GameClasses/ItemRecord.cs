/*
 * Item held in an inventory or container and stored in the game database, placed by a handler id
 * and a slot id that together form the primary key ComplexId. The per-slot stack limit is derived
 * from the item's type, and equality, hashing and the comparer methods all go through ComplexId,
 * so two records in the same handler and slot count as the same item.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using GALMEZA.Survival.Enums;
using GALMEZA.Survival.Interact;
using SQLite4Unity3d;
using UnityEngine;

namespace GALMEZA.Survival.DataBase.GameClasses
{
	[Serializable]
	public class ItemRecord : ItemBase, IEqualityComparer<ItemRecord>
	{
		#region Fields

		private int? _handlerId;
		private int? _slotId;

		[SerializeField]
		private int _slotLimit;

		[SerializeField]
		private int _durability;


		#endregion

		[Obsolete("Need for database. Dont use this pls.")]
		public ItemRecord()
		{
		}

		public ItemRecord(ItemRecord copy) : base(copy)
		{
			_handlerId = copy.HandlerId;
			_slotId = copy.SlotId;
			_slotLimit = copy.SlotLimit;
			_durability = copy.Durability;
		}

		public ItemRecord(ItemBase copy, int? handlerId, int? slotId, int slotLimit, int durability) : base(copy)
		{
			_handlerId = handlerId;
			_slotId = slotId;

			_slotLimit = InitializeStackCount();
			_durability = durability;
		}

		public ItemRecord(int id, string name, int count, int? handlerId = null,  int? slotId = null, int durability = 0 ) : base( id, name, count )
		{
			_slotLimit = InitializeStackCount();
			HandlerId = handlerId;
			SlotId = slotId;
			Durability = durability;
		}

		/// <summary>
		/// Maps the item id to its type through GameConveter: armour and weapons allow 1 per slot,
		/// every other type 30.
		/// </summary>
		public int InitializeStackCount()
		{
			var itemType = GameConveter.ToItemType(Id);
			switch (itemType)
			{
				case ItemTypes.Armour:
					return 1;
				case ItemTypes.Weapon:
					return 1;
				default:
					return 30;
			}
		}

		[PrimaryKey]
		public string ComplexId
		{
			// Handler 3 and slot 5 give "3_5"; a null id adds an empty part. The setter splits on
			// '_' and parses both halves with int.Parse, so it accepts only keys whose two parts
			// are integers.
			get { return HandlerId.ToString() + '_' + SlotId; }
			set
			{
				HandlerId = int.Parse(value.Split('_')[0]);
				SlotId = int.Parse(value.Split('_')[1]);
			}
		}


		public int? HandlerId
		{
			get
			{
				return _handlerId;
			}
			set
			{
				_handlerId = value;
			}
		}

		public int? SlotId
		{
			get
			{
				return _slotId;
			}
			set
			{
				_slotId = value;
			}
		}

		public int SlotLimit
		{
			get
			{
				// A limit of 0, as left by the parameterless constructor, is treated as unset and
				// replaced by the type-based limit on first read.
				if (_slotLimit == 0)
				{
					_slotLimit = InitializeStackCount();
				}
				return _slotLimit;
			}
			set
			{
				_slotLimit = value;
			}
		}

		public int Durability
		{
			get
			{
				return _durability;
			}
			set
			{
				_durability = value;
			}
		}



		public static ItemRecord Copy(ItemRecord copy) => copy.Copy();

		/// <summary>
		/// Copies through the copy constructor, which takes handler, slot, limit and durability
		/// along with the ItemBase data.
		/// </summary>
		public ItemRecord Copy() => new ItemRecord( this);

		[Obsolete("It works only if there is different PrimaryKey")]
		public bool Equals( ItemRecord other)
		{

			if (ReferenceEquals(other, null))
			{
				return false;
			}
			
			return other.ComplexId == ComplexId;
		}

		public override string ToString()
		{
			return base.ToString() + string.Format("\t[SlotId : {0}; HandlerId : {1}]", SlotId, HandlerId);
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(obj, null))
			{
				return false;
			}
			
			// Hash codes here are those of ComplexId, so records match when their handler and slot
			// keys hash alike.
			return GetHashCode() == obj.GetHashCode();
		}

		public override int GetHashCode()
		{
			return ComplexId.GetHashCode();
		}

		public bool Equals(ItemRecord x, ItemRecord y)
		{
			return x.GetHashCode() == y.GetHashCode();
		}

		public int GetHashCode(ItemRecord obj)
		{
			return obj.ComplexId.GetHashCode();
		}
	}

}
