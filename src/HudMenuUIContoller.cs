/*
 * HUD menu buttons. Each open method clears its button's indicator, activates a canvas through
 * GameUIManager, and then opens the wanted menu inside the controller that call returns.
 */
using GALMEZA.Portable.Singletons;
using GALMEZA.Portable.UI;
using GALMEZA.Portable.UI.Modules;
using GALMEZA.Survival.Chests;
using GALMEZA.Survival.UI;
using UnityEngine;
using UnityEngine.UI;

public class HudMenuUIContoller : UIController
{
    

    public GameObject[] buttons;

    public GameButtonIndicator Inventory;
    public GameButtonIndicator Craft;
    public GameButtonIndicator Map;
    public GameButtonIndicator Shop;


    public override void OnActivate(bool state)
    {
        base.OnActivate(state);
    }

    #region OpenMethods

    public void OpenInventoryMenu()
    {
        // Indicators are optional inspector references, so each one is checked before use.
        if(Inventory)Inventory.Indicate(null);
        GameUIManager.Instance.SetActiveController<PlayerCanvasUIController>(true).SetActiveController<InventoryMenuUIController>(true);
    }

    public void OpenCraftMenu()
    {
        if(Craft)Craft.Indicate(null);
        GameUIManager.Instance.SetActiveController<PlayerCanvasUIController>(true).SetActiveController<GALMEZA.Survival.Craft.UI.CraftingMenuUIController>(true);
    }

    public void OpenShopMenu()
    {
        if(Shop)Shop.Indicate(null);
        GameUIManager.Instance.SetActiveController<ShopCanvasUIController>(true).SetActiveController<GALMEZA.Survival.Shop.UI.ShopMenuUIController>(true);
    }
    
    public void OpenBuildMenu()
    {
        // The build menu sits on the game canvas, which is reached by a lookup instead of being
        // activated through GameUIManager. Its recipe tab is opened next, through the returned
        // build menu.
        GameUIManager.Instance.GetController<GameCanvasUIController>().SetActiveController<BuildMenuUIController>(true).SetActiveController<BuildRecepiesUIController>(true);
    }

    #endregion
}
