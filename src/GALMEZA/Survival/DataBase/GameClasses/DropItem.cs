/*
 * Item with a drop rate: ItemBase's id, name and count plus a float Rate kept in the serialized
 * _rate field; SourceDrop fills Rate from its parsed drop chance.
 */
using System;
using System.ComponentModel.DataAnnotations;
using GALMEZA.Survival.Interact;
using UnityEngine;



namespace GALMEZA.Survival.DataBase.GameClasses
{
	[Serializable]
	public class DropItem : ItemBase
	{
		[SerializeField]
		private float _rate;

		

		public DropItem( int id, string name, int count, float rate) : base( id, name, count )
		{
			Rate = rate;
		}

		public DropItem(ItemBase copy, float rate) : base( copy)
		{
			Rate = rate;
		}

		public float Rate
		{
			get
			{
				return _rate;
			}
			set
			{
				_rate = value;
			}
		}
	}

}
