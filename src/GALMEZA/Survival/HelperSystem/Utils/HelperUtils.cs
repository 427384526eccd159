/*
 * Static helpers for the helper system: a left or right screen-side test for a position, and the
 * list of database item ids whose type is armour or weapon.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using GALMEZA.Servicies.Database;
using GALMEZA.Survival.DataBase;
using GALMEZA.Survival.DataBase.GameClasses;

namespace GALMEZA.Survival.HelperSystem.Utils
{
    public static class HelperUtils
    {
        /// <summary>
        /// Captured once when the class is first used, with integer division, so later changes to
        /// Screen.width are not seen.
        /// </summary>
        private static readonly int HALF_SCREEN_WIDTH = Screen.width / 2;

        private static List<int> _itemsCanEquip = new List<int>()
        {
            (int) ItemTypes.Armour,
            (int) ItemTypes.Weapon,
        };

        public static int GetSide(Vector3 viewPosition)
        {
            // With a width of 1080, half is 540: x = 600 gives -1, and x = 540 gives 1, because
            // the exact middle counts as the left side.
            return viewPosition.x > HALF_SCREEN_WIDTH ? -1 : 1;
        }

        public static List<int> GetCanEquipItemsID()
        {
            var itemsCanEquip = DataBaseManager.BalanceDataBase
                .GetRecords<UltimateData,UltimateData>(x => _itemsCanEquip.Contains((int) x.Id.ToType()))?.Select(x=>x.Id).ToList();
            
            
            // The null-conditional yields null when GetRecords returns null, so callers always get
            // a list.
            if (itemsCanEquip == null)
            {
                return new List<int>();
            }
            return itemsCanEquip;
        }
    }
}
