/*
 * Inventory menu container that opens the equipment tab by default every time it is activated.
 * When deactivated, it clears the shared inventory selection and resets the info panel.
 */
using System;
using GALMEZA.Portable.UI;
using GALMEZA.Survival.Person.Equip.UI;
using UnityEngine;

public class InventoryMenuUIController : UIControllerParent
{
    public static event Action OnInventoryActivate;

    public GALMEZA.Survival.UI.InventoryUIController _InventoryUiController;


    public override void Initialize()
    {
        Debug.Log("[InventoryMenuUIController] -> SetDefaultInventoryTabs");
        SetActiveController<EquipSystemUIController>(true);
    }

    public override void OnActivate(bool state)
    {
        base.OnActivate(state);
        if (state)
            Initialize();
        else
        {
            Debug.Log(" InventoryUIController.ActiveSlot = null");
            GALMEZA.Survival.UI.InventoryUIController.ActiveSlot = null;
            // The instance is found through GameUIManager's recursive lookup rather than through
            // this object's own field.
            GALMEZA.Survival.UI.GameUIManager.Instance.GetControllerRecursive<InventoryMenuUIController>()._InventoryUiController._inventoryInfo.CreateInfoSlot(null);
        }
    }
}
