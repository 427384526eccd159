/*
 * One row of the CraftPivot table: a recipe id with its unlock level, required workbench type and
 * level, craft time and one result item, count and chance. CraftManager turns each pivot of a job
 * into one result item, so a recipe with several results spans several rows with one RecepieId. As
 * an IEqualityComparer, two pivots are equal when their recipe ids match, so passing one to
 * Distinct keeps one row per recipe.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using SQLite4Unity3d;

namespace GALMEZA.Survival.DataBase.GameClasses
{
    [Serializable]
    [Table("CraftPivot")]
    public class CraftPivot: IEqualityComparer<CraftPivot>
    {
        public CraftPivot() { }
        /// <summary>
        /// Sets only the result; every recipe field keeps its default.
        /// </summary>
        public CraftPivot(int resultId, int resultCount)
        {
            ResultId = resultId;
            ResultCount = resultCount;
        }

        public int RecepieId
        {
            get;
            private set;
        }
        public int PlayerLevel
        {
            get;
            private set;
        }
        /// <summary>
        /// CanCraft treats 0 as needing no workbench.
        /// </summary>
        public byte WorkbenchType
        {
            get;
            private set;
        }
        public byte WorkbenchLevel
        {
            get;
            private set;
        }
        public float Time
        {
            get;
            private set;
        }

        public int ResultId
        {
            get;
            private set;
        }

        public int ResultCount
        {
            get;
            private set;
        }
        public float ResultChance
        {
            get;
            private set;
        }

        public override string ToString()
        {
            return string.Format("[ RecepieId : {0}, ResultId {1}]", RecepieId, ResultId);
        }

        public bool Equals(CraftPivot x, CraftPivot y)
        {
            return x.RecepieId == y.RecepieId;
        }

        /// <summary>
        /// Hashing by recipe id keeps equal pivots in the same bucket, matching Equals.
        /// </summary>
        public int GetHashCode(CraftPivot obj)
        {
            return obj.RecepieId;
        }
    }
}
