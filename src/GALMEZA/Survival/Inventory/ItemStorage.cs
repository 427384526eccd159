/*
 * A view over the game database's ItemRecord table, limited to one HandlerId and capped by a slot
 * Limit; every property queries the table again, so it reflects the current records.
 */
using GALMEZA.Survival.DataBase;
using GALMEZA.Survival.DataBase.GameClasses;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GALMEZA.Survival.Inventory
{
    public class ItemStorage
    {
        public int HandlerId;
        public int Limit;

        public ItemStorage(int handlerId, int limit)
        {
            HandlerId = handlerId;
            Limit = limit;
        }

        public bool HasEmptySlot => SlotsCount < Limit;

        /// <summary>
        /// Goes negative if more records than Limit carry this handler id.
        /// </summary>
        public int EmptyCount => Limit - SlotsCount;

        public int SlotsCount => DataBaseManager.GameDataBase
            .Table<ItemRecord>()
            .Count(x => x.HandlerId == HandlerId);

        public List<ItemRecord> AllRecords => DataBaseManager.GameDataBase
            .Table<ItemRecord>()
            .Where(x => x.HandlerId == HandlerId)
            .ToList();

        public List<ItemRecord> FilteredRecords(Func<ItemRecord, bool> predicate) => DataBaseManager.GameDataBase
            .Table<ItemRecord>()
            .Where(x => x.HandlerId == HandlerId && predicate(x))
            .ToList();

        public ItemRecord FilteredRecord(Func<ItemRecord, bool> predicate) => DataBaseManager.GameDataBase
            .Table<ItemRecord>()
            .FirstOrDefault(x => x.HandlerId == HandlerId && predicate(x));

        /// <summary>
        /// Lowest slot index from 0 to Limit - 1 that no record uses: with Limit 5 and records in
        /// slots 0, 1 and 3 it returns 2, and it returns null when every slot is taken. Records
        /// without a SlotId occupy no index.
        /// </summary>
        public int? MinimalEmptySlotId
        {
            get
            {
                var all = AllRecords;

                int? result = null;

                for (int i = 0; i < Limit; i++)
                {
                    var rec = all.FirstOrDefault(x => x.SlotId == i);
                    if (rec != null)
                        continue;
                    result = i;
                    break;
                }

                return result;
            }
        }
    }
}
