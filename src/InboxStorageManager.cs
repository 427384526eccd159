/*
 * Persistent singleton for the inbox, an item storage with handler id 2 and no practical slot
 * limit; adding to it and moving items out of it both go through ItemStorageManager.
 */
using GALMEZA.Portable.Singletons;
using GALMEZA.Survival.Inventory;
using System;
using System.Collections.Generic;
using UnityEngine;
using GALMEZA.Survival.DataBase.GameClasses;
using GALMEZA.Portable.UI;

public class InboxStorageManager : AutoSingletonMonoBehaviour<InboxStorageManager>
{
    private ItemStorage _inboxStorage = new ItemStorage(2, int.MaxValue);

    public static event Action OnRecordAdd;

    public override bool DontDestroy
    {
        get
        {
            return true;
        }
        protected set
        {

        }
    }

    public ItemStorage InboxStorage => _inboxStorage;

    public void Add(ItemRecord record)
    {
        AutoSingletonMonoBehaviour<ItemStorageManager>.Instance.Add(record, _inboxStorage);
        // Only the single-record Add raises OnRecordAdd; the list and array overloads do not.
        OnRecordAdd?.Invoke();
    }

    public void Add(List<ItemRecord> records)
    {
        AutoSingletonMonoBehaviour<ItemStorageManager>.Instance.Add(records, _inboxStorage);
    }

    public void Add(ItemRecord[] records)
    {
        AutoSingletonMonoBehaviour<ItemStorageManager>.Instance.Add(records, _inboxStorage);
    }

    public void MoveToInventory(SimpleUISlot arg1, object record)
    {
        ItemRecord itemRecord = record as ItemRecord;
        ItemStorageManager.Delete(itemRecord);
        // The record is deleted from the inbox and re-added without a slot id through the storage
        // manager's default Add.
        itemRecord.SlotId = null;
        AutoSingletonMonoBehaviour<ItemStorageManager>.Instance.Add(itemRecord);
    }
}
