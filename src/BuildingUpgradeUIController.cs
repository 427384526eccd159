/*
 * Provides the upgrade panel. It shows one slot per recipe ingredient with the owned and required
 * amounts, shows or hides the upgrade button, and raises a static confirmation event that the
 * upgrade manager listens to.
 */
using System;
using System.Linq;
using DG.Tweening;
using GALMEZA.Portable.Singletons;
using GALMEZA.Portable.UI;
using GALMEZA.Portable.UI.Modules;
using GALMEZA.Survival.Craft;
using GALMEZA.Survival.DataBase;
using GALMEZA.Survival.Inventory;
using GALMEZA.Survival.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UIElements;
using Image = UnityEngine.UI.Image;
using UITween = GALMEZA.Portable.UI.ControllerUI.UITween;

public class BuildingUpgradeUIController : UIController
{
    public GameObject Panel;
    public GameObject _upgradeButton;
    public GameObject CloseButton;
    [SerializeField] private SpawnerUIModule _spawner;
    public static event Action<bool> OnUpgradeConfirm;

    /// <summary>
    /// Only the Panel object is toggled, not this controller's own GameObject.
    /// </summary>
    public override void SetActive(bool state)
    {
        Panel.SetActive(state);
    }

    public void SetCanUpgrade(bool state)
    {
        _upgradeButton.SetActive(state);
    }

    public void SpawnRecepies(GALMEZA.Survival.DataBase.GameClasses.CraftRecord[] records)
    {
        // Old slots are cleared first so repeated calls don't stack; a null array leaves the list
        // empty.
        _spawner.Clear();

        if (records == null)
        {
            return;
        }

        foreach (var craftRecord in records)
        {
            var slot = _spawner.Spawn();
            var items = AutoSingletonMonoBehaviour<ItemStorageManager>.Instance.inventoryStorage.FilteredRecords(x => x.Id == craftRecord.ResourceId);
            
            // All inventory stacks of the resource are summed; for example, stacks of 2 and 1
            // against a need of 5 give the text "3/5".
            var count = items.Sum(x => x.Count);
            string text = string.Format("{0}/{1}",count,craftRecord.ResourceCount);
            slot.Clear();
            slot.Init(text, GameConveter.ToSprite(craftRecord.ResourceId), Color.white);
            
           
            // Short amounts get a red tint made by adding the red and grey colours channel by
            // channel; sufficient amounts stay white.
            slot.SetTextColor(count < craftRecord.ResourceCount ? Color.red + Color.grey : Color.white);
            // The ingredient record is passed as the slot's data, and a click opens the crafting
            // recipes that produce that resource.
            slot.SetCallback( (s,obj) => CraftManager.Instance.RecepiesUiController.CreateSlotsByResult(obj as GALMEZA.Survival.DataBase.GameClasses.CraftRecord),craftRecord);
        }
    }

    public void UpgradeButton(bool state)
    {
        // Called by the confirm and cancel buttons with true or false.
        OnUpgradeConfirm?.Invoke(state);
    }
}
