/*
 * Closing the shop switches the UI manager back to the game canvas controller.
 */
using GALMEZA.Portable.UI;
using GALMEZA.Survival.UI;
using UnityEngine;

public class ShopCanvasUIController : UIControllerParent
{
    public void CloseShop()
    {
        GameUIManager.Instance.SetActiveController<GameCanvasUIController>(true);
    }
}
