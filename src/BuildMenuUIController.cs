/*
 * Builds the build menu's slot list. Opening the menu fills one slot per available craft recipe,
 * showing the result's icon, its localized name and a "have/need" row for each resource; closing
 * it clears every spawned slot. BuildMenuUIController only switches visibility and calls Init or
 * Close on its BuildRecepiesUIController. Clicking a recipe slot checks the player's resources,
 * then hides the menu and passes the recipe to BuildController, or shows a tip if resources are
 * short. CreateFurniture lists owned construction items instead, and each of those builds straight
 * from its inventory record.
 */
using GALMEZA.Portable.UI;
using System.Collections.Generic;
using System.Linq;
using GALMEZA.Portable.UI.Modules;
using GALMEZA.Survival.DataBase;
using GALMEZA.Survival.DataBase.GameClasses;
using GALMEZA.Survival.Inventory;
using GALMEZA.Survival.Craft;
using GALMEZA.Survival.UI;
using UnityEngine;
using GALMEZA.Survival.Tips;

using GALMEZA.Portable.Singletons;
using GALMEZA.Localization;
using GALMEZA.Survival.Build;
using GALMEZA.Patterns;

public class BuildMenuUIController : UIControllerParent
{

    public BuildRecepiesUIController buildRecepiesUIController;

    public override void Initialize() { 
        base.Initialize();
        // Starting hidden also runs Close through SetActive, so the menu never opens with leftover
        // slots.
        SetActive(false);
    }
   
    public override void SetActive(bool state){
        base.SetActive(state);

        // Slots are rebuilt on every opening, so the resource counts match the inventory at that
        // moment.
        if(state) 
            buildRecepiesUIController.Init();
        else 
            buildRecepiesUIController.Close();
    }
}

public class BuildRecepiesUIController : GALMEZA.Portable.UI.UIController
{
    public GALMEZA.Portable.UI.SimpleUISlot _slot;
    public SpawnerUIModule Spawner;

    public void Init()
    {
        CreateRecipies();
    }

    public void CreateRecipies()
    {
        // Clearing first keeps repeated calls from stacking duplicate slots.
        Close();
        foreach (CraftPivot craftPivot in SingletonMono<CraftManager>.Instance.GetAvalibleRecepies(6))
        {
            Spawn(craftPivot);
        }
    }


    public void CreateFurniture()
    {
        Close();
        // Keeps only records whose id converts to the Constructions item type and that still have
        // a count above zero.
        List<ItemRecord> itemRecords = AutoSingletonMonoBehaviour<ItemStorageManager>.Instance.inventoryStorage.FilteredRecords((rec) => { return GameConveter.ToItemType(rec.Id) == ItemTypes.Constructions && rec.Count > 0; });
        foreach (ItemRecord itemRecord in itemRecords)
        {
            Spawn(itemRecord);
        }

    }

    void CallBuild(CraftPivot pivot)
    {
        // Takes every craft record sharing the recipe id; each one names a resource id and its
        // required count.
        CraftRecord[] fRecords = DataBaseManager.BalanceDataBase.GetRecords<CraftRecord, CraftRecord>(rec => rec.RecepieId == pivot.RecepieId);

        Debug.Log("BuildResources");
        if (CraftManager.HasEnoughResources(fRecords))
        {
            // Hiding the menu also clears its slots through Close before placement starts.
            GameUIManager.Instance.GetControllerRecursive<BuildMenuUIController>().SetActive(false);
            BuildController.Instance.BuildResources(pivot);
        }
        else
            AutoSingletonMonoBehaviour<TipsManager>.Instance.AddTip("Not enought resources!");
    }

    void Spawn(CraftPivot pivot)
    {
        CraftRecord[] fRecords = DataBaseManager.BalanceDataBase.GetRecords<CraftRecord, CraftRecord>(rec => rec.RecepieId == pivot.RecepieId);

        SimpleUISlot slot = Spawner.Spawn();
        slot.SetIcon(GameConveter.ToSprite(pivot.ResultId));

        slot.SetText(LocalizationManager.GetItemName(GameConveter.ToName(pivot.ResultId)).InsertSymbol(' '));



        // The pivot is passed as the callback argument and cast back when the slot is clicked.
        slot.SetCallback((s, obj) =>
        {
            CallBuild((CraftPivot)obj);
        }, pivot);


        // Each recipe slot carries its own nested spawner, which holds the resource rows.
        SpawnerUIModule spawner = slot.GetModule<SpawnerUIModule>();
        foreach (var rec in fRecords)
        {
            SimpleUISlot slot_ = spawner.Spawn();
            slot_.SetIcon(GameConveter.ToSprite(rec.ResourceId));

            // Adds up every inventory record with this resource id, so split stacks count
            // together: stacks of 3 and 4 against a need of 5 show "7/5" in white.
            var count = AutoSingletonMonoBehaviour<ItemStorageManager>.Instance.inventoryStorage.AllRecords.Where(x => x.Id == rec.ResourceId).Sum(x => x.Count);
            var text = string.Format("{0}/{1}", count, rec.ResourceCount);
            slot_.SetText(text);


            // A shortfall such as "2/5" tints the icon and text with red plus grey; enough
            // resources keep them white.
            slot_.SetIconColor(count < rec.ResourceCount ? Color.red + Color.grey : Color.white);
            slot_.SetTextColor(count < rec.ResourceCount ? Color.red + Color.grey : Color.white);
        }
    }

    void Spawn(ItemRecord record)
    {
        SimpleUISlot slot = Spawner.Spawn();
        slot.SetIcon(GameConveter.ToSprite(record.Id));

        // The callback ignores its argument and builds from the record captured here.
        slot.SetCallback((s, obj) =>
        {
            BuildController.Instance.Build(record);
        }, record);
    }

    public void Close()
    {
        // The nested resource rows are cleared before the outer slots that hold them.
        foreach (var item in Spawner._spawned)
        {
            item.GetComponent<SpawnerUIModule>().Clear();
        }
        Spawner.Clear();
    }
}
