/*
 * Serializable pairing of an InventoryRecord with a float rate value.
 */
using GALMEZA.Survival.DataBase.GameClasses;
using System;

namespace GALMEZA.Survival.Interact
{
    [Serializable]
    public struct PairInvenyoryRecordRate
    {
        public InventoryRecord record;
        public float rate;
    }
}
