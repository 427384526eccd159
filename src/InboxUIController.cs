/*
 * Inbox screen: lists each inbox record as a slot, shows the record count on a button indicator,
 * and moves a record to the inventory when its slot is clicked, rebuilding the list after each
 * move or inbox deletion.
 */
using GALMEZA.Portable.UI;
using GALMEZA.Portable.UI.Modules;
using GALMEZA.Portable.Singletons;
using GALMEZA.Localization;
using GALMEZA.Survival.Inventory;
using GALMEZA.Survival.DataBase.GameClasses;
using System.Linq;
using UnityEngine;

public class InboxUIController : MonoBehaviour
{
    public SpawnerUIModule _spawner;
    public SimpleUISlot prefab;
    public GameButtonIndicator indicator;

    private void OnEnable()
    {
        // Slots are rebuilt on enable only when the spawner already holds an object named like the
        // prefab.
        if (_spawner._spawned.Any(x => x.name == prefab.name))
            Spawn();
        UpdateIndicator();
        InboxStorageManager.OnRecordAdd += UpdateIndicator;
        ItemStorageManager.OnRecordDelete += LitenRecordDelete;
    }

    public void UpdateIndicator()
    {
        int count = AutoSingletonMonoBehaviour<InboxStorageManager>.Instance.InboxStorage.SlotsCount;
        // Zero records clears the indicator instead of showing 0.
        indicator.Indicate(count == 0 ? null : count.ToString());
    }

    private void LitenRecordDelete(ItemRecord record)
    {
        // Deletions from other storages are ignored.
        if (record.HandlerId != AutoSingletonMonoBehaviour<InboxStorageManager>.Instance.InboxStorage.HandlerId)
            return;
        Spawn();
    }

    private void OnDisable()
    {
        ItemStorageManager.OnRecordDelete -= LitenRecordDelete;
        InboxStorageManager.OnRecordAdd -= UpdateIndicator;
    }

    public void Spawn()
    {
        _spawner.Clear();
        var records = AutoSingletonMonoBehaviour<InboxStorageManager>.Instance.InboxStorage.AllRecords;
        foreach (ItemRecord record in records)
        {
            SimpleUISlot slot = _spawner.Spawn(prefab);
            // A slot is clickable only when the inventory storage can take that record.
            slot.SetInteractable(AutoSingletonMonoBehaviour<ItemStorageManager>.Instance.CanAdd(record, AutoSingletonMonoBehaviour<ItemStorageManager>.Instance.inventoryStorage));
            slot.Init(record.Count.ToString(), GameConveter.ToSprite(record.Name), Color.white);
            slot.GetModule<DescriptionUIModule>().SetDescription(LocalizationManager.GetItemName(record.Name));
            slot.SetCallback(MoveToInventory, record);
        }
    }

    private void MoveToInventory(SimpleUISlot slot, object record)
    {
        AutoSingletonMonoBehaviour<InboxStorageManager>.Instance.MoveToInventory(slot, record);
        Spawn();
    }
}
