/*
 * Shows an inline info row below the selected inventory slot in a grid laid out five per row. When
 * the inventory reports an active slot, it removes any earlier row and pads the grid with empty
 * pooled slots up to the start of the next row. There it inserts five pooled slots; the middle one
 * shows the item's localized name and description, plus an action button when the context menu has
 * an action for the item type. Every spawned slot is tracked so all of them return to the pool
 * together.
 */
using System.Collections.Generic;
using GALMEZA.Localization;
using GALMEZA.Portable;
using GALMEZA.Portable.Pool;
using GALMEZA.Portable.Singletons;
using GALMEZA.Portable.UI;
using GALMEZA.Portable.UI.Modules;
using GALMEZA.Survival.DataBase.GameClasses;
using GALMEZA.Survival.UI;
using UnityEngine;


public class InventoryInfoUIController : MonoBehaviour
{
    public Transform _rootTransform;
    public GameObject infoSlot;
    public GameObject emptySlot;
    List<GameObject> spawnedInfoSlot = new List<GameObject>(5);

    void OnEnable()
    {
        InventoryUIController.OnSetActive += CreateInfoSlot;
    }

    void OnDisable()
    {
        InventoryUIController.OnSetActive -= CreateInfoSlot;
        // Disabling returns the current row to the pool so no info slots remain.
        DespawnInfoSlot();
    }

    public void CreateInfoSlot(SimpleUISlot activeInventory)
    {
        DespawnInfoSlot();

        // A null slot only clears the row.
        if (activeInventory == null) return;

        var curPos = activeInventory.transform.GetSiblingIndex();


        // Moves to the first index of the next row of five: index 7 gives (int)1.4 = 1, plus 1,
        // times 5 = 10; index 5 gives (1 + 1) * 5 = 10 too.
        curPos = Mathf.CeilToInt(5 * ((int) (curPos / 5f) + 1));

        // When the selected slot is in the last row, empty slots are added until an index equal to
        // curPos exists, so the inserted row has a place.
        while (_rootTransform.childCount <= curPos)
        {
            var s = SmartPool.Instance.Spawn(emptySlot, _rootTransform, Vector3.one);
            s.transform.SetSiblingIndex(curPos);
            spawnedInfoSlot.Add(s);
        }

        for (var i = 0; i < 5; i++)
        {
            // Column 2 is the middle of the five slots; the other four are empty fillers.
            if (i == 2)
            {
                var info = SmartPool.Instance.Spawn(infoSlot, _rootTransform, Vector3.one);
                info.transform.SetSiblingIndex(curPos + i);

                var comp = info.GetComponent<SimpleUISlot>();

                comp.Clear();
                var inventoryRecord = activeInventory.OnClickData as ItemRecord;
                comp.Init(LocalizationManager.GetItemName(inventoryRecord.Name), null);

                comp.SetTextColor(Color.white);
                
                // Clicking the info slot closes the row.
                comp.SetCallback(delegate(SimpleUISlot slot, object o) { DespawnInfoSlot(); });

                comp.GetModule<DescriptionUIModule>()
                    .SetDescription(
                        LocalizationManager.GetValueWithinCategory("Description.",
                            GameConveter.ClearName(inventoryRecord.Name)));

                spawnedInfoSlot.Add(info);


                /// <summary>
                /// Spawn additive functional button 
                /// </summary>
                var type = GameConveter.ToItemType(inventoryRecord.Id);

                // An action button is added only for item types the context menu controller has an
                // action for, and it runs that action on this record.
                if (ContextMenuUIController.Instance.ActionDictionary.ContainsKey(type))
                {
                    var actionButton = comp.GetModule<SpawnerUIModule>().Spawn(null);
                    actionButton.Clear();
                    actionButton.Init(ContextMenuUIController.Instance.ActionNameDictionary[type], null);

                    actionButton.SetTextColor(Color.white);

                    actionButton.SetCallback(delegate(SimpleUISlot slot, object o)
                        {
                            ContextMenuUIController.Instance.Use(inventoryRecord, type);
                        }
                        , inventoryRecord);
                }
            }
            else
            {
                var s = SmartPool.Instance.Spawn(emptySlot, _rootTransform, Vector3.one);
                s.transform.SetSiblingIndex(curPos + i);


                spawnedInfoSlot.Add(s);
            }
        }


    }


    public void DespawnInfoSlot()
    {
        AutoSingletonMonoBehaviour<SmartPool>.Instance.DespawnAll(spawnedInfoSlot);
        spawnedInfoSlot.Clear();
    }
}
