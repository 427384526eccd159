/*
 * Row of the SourceDrop table describing one possible drop of a source: item name, count and a
 * drop chance kept as text. Implicit conversions turn a row into InventoryRecord, ItemRecord or
 * DropItem, each finding the item id from the drop name through GameConveter.
 */
using System;
using System.Linq;
using UnityEngine;
using SQLite4Unity3d;
using GALMEZA.Survival.Interact;
using GALMEZA.Survival.DataBase.GameClasses;







namespace GALMEZA.Survival.DataBase.GameClasses
{
	[Serializable]
	[Table("SourceDrop")]
	public struct SourceDrop
	{
		public string SourceName
		{
			get;
			set;
		}

		public string DropName
		{
			get;
			set;
		}

		public int Count
		{
			get;
			set;
		}

		public string DropChance
		{
			get;
			set;
		}

		/// <summary>
		/// Accepts a comma or a dot as decimal separator: "0,25" and "0.25" both parse to 0.25,
		/// whatever the current culture; a null DropChance throws.
		/// </summary>
		public float DropChanceFloat => float.Parse(DropChance.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);

		public static implicit operator InventoryRecord(SourceDrop drops)
		{
			// Durability is always set to 100 for this conversion.
			return new InventoryRecord() { Name = drops.DropName, Count = drops.Count, Id = GameConveter.ToId(drops.DropName), Durability = 100 };
		}

		public static implicit operator ItemRecord(SourceDrop drops)
		{
			return new ItemRecord(GameConveter.ToId(drops.DropName), drops.DropName, drops.Count);
		}

		public static implicit operator DropItem(SourceDrop drops)
		{
			return new DropItem(GameConveter.ToId(drops.DropName), drops.DropName, drops.Count, drops.DropChanceFloat);
		}


		/// <summary>
		/// Builds one pair per drop in the same order, joining the InventoryRecord conversion with
		/// the parsed chance; an empty array gives an empty result.
		/// </summary>
		public static PairInvenyoryRecordRate[] ToInventoryRecord( SourceDrop[] drops)
		{
			var pairInvenyoryRecordRate = new PairInvenyoryRecordRate[drops.Length];
			for ( int i = 0 ; i < pairInvenyoryRecordRate.Length ; ++i)
			{
				pairInvenyoryRecordRate[i] = new PairInvenyoryRecordRate();
				pairInvenyoryRecordRate[i].record = (InventoryRecord) drops[i];
				pairInvenyoryRecordRate[i].rate = drops[i].DropChanceFloat;
			}
			return pairInvenyoryRecordRate;
		}
	}
}
