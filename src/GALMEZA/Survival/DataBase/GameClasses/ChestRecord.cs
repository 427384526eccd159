/*
 * An inventory record tied to a container through HandlerId.
 */
using System;
using SQLite4Unity3d;
using UnityEngine;

namespace GALMEZA.Survival.DataBase.GameClasses
{

    public class ChestRecord : InventoryRecord
    {
        /// <summary>
        /// Copies id, name, count and durability and attaches the handler id; EquipedCount and
        /// RecoveryTime keep their defaults, and null gives null.
        /// </summary>
        public static ChestRecord FromInventoryRecord(InventoryRecord record, int handlerId)
        {
            if (record == null) return null;
            return new ChestRecord { Name = record.Name, Count = record.Count, Id = record.Id, Durability = record.Durability, HandlerId = handlerId };
        }
        /// <summary>
        /// Adds rec2's count into rec1 and returns rec1 itself, so 5 plus 3 leaves rec1 at 8;
        /// different ids throw.
        /// </summary>
        public static ChestRecord operator +(ChestRecord rec1, ChestRecord rec2)
        {
            if (rec1.Id != rec2.Id)
                throw new System.Exception("Cant add Records with defferent id");

            rec1.Count += rec2.Count;

            return rec1;
        }

        public int HandlerId { get; set; }

        public override string ToString()
        {
            return string.Format("[InventoryDB_Record: ItemID={0}, name={1},  count={2}, durability={3}, handlerId = {4}", Id, Name, Count, Durability, HandlerId);
        }
    }
}
