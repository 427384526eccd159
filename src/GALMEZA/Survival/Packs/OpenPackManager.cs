/*
 * Opens the pack panel for an inventory record: it activates the player canvas, shows the panel,
 * and passes it the record, its count and the Pack balance data looked up by the record's Id.
 */
using GALMEZA.Portable.Singletons;
using GALMEZA.Servicies.Database;
using GALMEZA.Survival.DataBase;
using GALMEZA.Survival.DataBase.GameClasses;
using GALMEZA.Survival.UI;
using System;
using UnityEngine;

namespace GALMEZA.Survival.Packs
{
    public class OpenPackManager : SingletonMonoBehaviour<OpenPackManager>
    {
        public void Initialize(ItemRecord inventoryRecord)
        {
            var playerCanvas = GameUIManager.Instance.SetActiveController<PlayerCanvasUIController>(true);
            OpenPackUIController openController = playerCanvas.openPackPanel;
            openController.SetActive(true);
            openController.ActiveRecord = inventoryRecord;
            // The panel gets the stack size, so the whole stack can be opened.
            openController.SetCount(inventoryRecord.Count);
            openController.Initialize(DataBaseManager.BalanceDataBase.GetUltimateRecord<Pack, UltimateData>
                    (inventoryRecord.Id, x => x.Id == inventoryRecord.Id));
        }
    }
}
