/*
 * Shows a pooled log entry whenever the item storage reports items gained or dropped. Gained items
 * are written in white with their icon and count, dropped ones in a reddish tint with a trailing
 * suffix. Each entry is a SimpleUISlot taken from the pool under the root transform.
 */
using System.Collections.Generic;
using GALMEZA.Localization;
using GALMEZA.Patterns;
using GALMEZA.Portable;
using GALMEZA.Portable.Pool;
using GALMEZA.Portable.Singletons;
using GALMEZA.Portable.UI;
using GALMEZA.Survival.DataBase.GameClasses;
using GALMEZA.Survival.Inventory;
using UnityEngine;

public class ItemsLogManager : SingletonMono<ItemsLogManager>
{
    public static ItemsLogManager instance;
    public GameObject prefab;
    public Transform root;

    void OnEnable()
    {
        ItemStorageManager.OnGotDrop += AddLog;
        ItemStorageManager.OnLooseDrop += AddLogLoosed;
    }

    void OnDisable()
    {
        ItemStorageManager.OnGotDrop -= AddLog;
        ItemStorageManager.OnLooseDrop -= AddLogLoosed;
    }

    public void AddLog(int id, int count, string additive = "")
    {
        var obj = AutoSingletonMonoBehaviour<SmartPool>.Instance.Spawn(prefab);


        // Parents under root when set, else under this object; this overload shows only the
        // numeric id plus the suffix, with no icon, and is not passed to Despawn.
        obj.transform.SetParent(root ? root : transform);
        obj.transform.localScale = Vector3.one;

        var comp = obj.GetComponent<SimpleUISlot>();
        comp.Clear();
        comp.Init(id + additive, null);
    }

    public void AddLog(List<ItemRecord> list)
    {
        foreach (var ItemRecord in list)
        {
            AddLog(ItemRecord);
        }
    }


    public void AddLog(ItemRecord rec)
    {
        var obj = SmartPool.Instance.Spawn(prefab, root, Vector3.one);

        var comp = obj.GetComponent<SimpleUISlot>();
        comp.Clear();
        comp.Init(LocalizationManager.GetItemName(rec.Name) + " x" + rec.Count, GameConveter.ToSprite(rec.Id),
            Color.white);

        // Passes the entry to the pool's Despawn with a second argument of 2 right after filling
        // it in.
        AutoSingletonMonoBehaviour<SmartPool>.Instance.Despawn(obj,2);
    }

    public void AddLogLoosed(List<ItemRecord> itemRecords)
    {
        foreach (var ItemRecord in itemRecords)
        {
            AddLogLoosed(ItemRecord, " dropped.");
        }
    }

    public void AddLogLoosed(List<ItemRecord> list, string additive = " dropped.")
    {
        foreach (var inventoryRecord in list)
        {
            AddLogLoosed(inventoryRecord, additive);
        }
    }

    public void AddLogLoosed(ItemRecord inventoryRecord, string additive = " dropped.")
    {
        var obj = SmartPool.Instance.Spawn(prefab, root, Vector3.one);

        var comp = obj.GetComponent<SimpleUISlot>();
        comp.Clear();

        string itemName = LocalizationManager.GetItemName(inventoryRecord.Name);
        // The count appears only for positive counts: 3 gives "Name x3 dropped.", 0 gives "Name
        // dropped.".
        if (inventoryRecord.Count > 0)
        {
            itemName += " x" + inventoryRecord.Count;
        }

        itemName += additive;
        // Color addition is per channel, so red plus grey is (1.5, 0.5, 0.5, 2).
        comp.Init(itemName,
            GameConveter.ToSprite(inventoryRecord.Id),
            Color.red + Color.grey);

        comp.SetTextColor(Color.red + Color.grey);

        AutoSingletonMonoBehaviour<SmartPool>.Instance.Despawn(obj,2);
    }
}
