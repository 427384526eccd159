/*
 * A serializable stack of one item in an inventory: id, name, count, equipped count, durability
 * and a recovery time, each a property over a serialized field. Copy builds a new record with the
 * same six values, and the + operator merges the count of a second record with the same id into
 * the first.
 */
using System;
using SQLite4Unity3d;
using UnityEngine;

namespace GALMEZA.Survival.DataBase.GameClasses
{
    [Serializable]
    public class InventoryRecord
    {
        [SerializeField]
        private int _id;
        [SerializeField]
        private string _name;
        [SerializeField]
        private int _count;
        [SerializeField]
        public int _equipedCount;
        [SerializeField]
        public int _durability;
        [SerializeField]
        public DateTime _recoveryTime;

        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        public int Count
        {
            get { return _count; }
            set { _count = value; }
        }
        public int EquipedCount
        {
            get { return _equipedCount; }
            set { _equipedCount = value; }
        }
        public int Durability
        {
            get { return _durability; }
            set { _durability = value; }
        }
        public DateTime RecoveryTime
        {
            get { return _recoveryTime; }
            set { _recoveryTime = value; }
        }

        /// <summary>
        /// Calls the instance Copy, so a null argument throws NullReferenceException.
        /// </summary>
        public static InventoryRecord Copy(InventoryRecord copy)
        {
            return copy.Copy();
        }

        public InventoryRecord Copy()
        {
            return new InventoryRecord()
            {
                Id = this.Id,
                Name = this.Name,
                Count = this.Count,
                EquipedCount = this.EquipedCount,
                Durability = this.Durability,
                RecoveryTime = this.RecoveryTime,
            };
        }

        /// <summary>
        /// Changes and returns rec1 rather than a new record, leaving rec2 as it was: counts 4 and
        /// 6 leave rec1 at 10; different ids throw.
        /// </summary>
        public static InventoryRecord operator +(InventoryRecord rec1, InventoryRecord rec2)
        {
            if (rec1.Id != rec2.Id)
                throw new System.Exception("Cant add Records with defferent id");

            rec1.Count += rec2.Count;

            return rec1;
        }

        public override string ToString()
        {
            return string.Format("[Id = {0}, Count = {1}, Durability = {2}, Name = {3}, RecoveryTime = {4}]",
                Id, Count, Durability, Name, RecoveryTime);
        }

        public void OnValidate()
        {
            Id = _id;
        }
    }

}
