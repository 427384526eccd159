/*
 * One ingredient row of the CraftTable: how many units of a resource item one craft of a recipe
 * needs, which CraftManager multiplies by the craft multiplier.
 */
using System;
using SQLite4Unity3d;

namespace GALMEZA.Survival.DataBase.GameClasses
{
    [Serializable]
    [Table("CraftTable")]
    public class CraftRecord
    {
        public int RecepieId
        {
            get;
            set;
        } // Recipie
        public int ResourceId
        {
            get;
            set;
        } // Recipie
        public int ResourceCount
        {
            get;
            set;
        }// Recipie
    }
}
