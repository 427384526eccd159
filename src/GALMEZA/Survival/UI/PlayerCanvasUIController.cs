/*
 * Parent canvas for the inventory and craft panels plus the pack-opening panel. The
 * activeController property keeps the active child and moves the tab highlight: the inventory tab
 * for InventoryMenuUIController, the craft tab for any other. OnActivate reinitializes that child
 * and raises OnActivateInventory, and SetActive is refused while a pack spin runs.
 */
using System;
using GALMEZA.Patterns;
using GALMEZA.Portable.UI;
using GALMEZA.Survival.Build;
using GALMEZA.Survival.Craft;
using GALMEZA.Survival.Packs;
using UnityEngine;

namespace GALMEZA.Survival.UI
{
    public class PlayerCanvasUIController : UIControllerParent
    {
        /// <summary>
        /// Raised with the canvas state on each OnActivate.
        /// </summary>
        public static event Action<bool> OnActivateInventory;

        public PlayerTabsUIController TabsPanel;

        public OpenPackUIController openPackPanel;

        private UIController _activeController;

        #region Implementation of IInitializable

        /// <summary>
        /// The result goes through the activeController setter, so the tab follows every switch;
        /// the object cast lets it return as T.
        /// </summary>
        public override T SetActiveController<T>(bool value)
        {
            activeController = (UIController) base.SetActiveController<T>(value);
            return (T)(object) activeController;
        }

        [ContextMenu("Initialize Editor")]
        private void Reset()
        {
            TabsPanel = GetComponentInChildren<PlayerTabsUIController>();
            openPackPanel = GetComponentInChildren<OpenPackUIController>();
        }

        /// <summary>
        /// Each non-null child is initialized and then hidden, so none shows until it is picked.
        /// </summary>
        public override void Initialize()
        {
            Debug.Log("[PlayerUIController] -> Initialize");
            foreach (var controller in UIControllers)
            {
                if (!controller) continue;
                controller.Initialize();
                controller.SetActive(false);
            }
        }

        public void OpenHud()
        {
            // Clears the active workbench before returning to the game canvas.
            SingletonMono<CraftManager>.Instance.ActiveWorkbench = null;
            GameUIManager.Instance.SetActiveController<GameCanvasUIController>(true);
        }

        public override void OnActivate(bool state)
        {
            if (state && activeController)
            {
                // Reopening the canvas reinitializes the last active child.
                activeController.Initialize();
            }
            OnActivateInventory?.Invoke(state);
        }

        private UIController activeController
        {
            get { return _activeController; }
            set
            {
                _activeController = value;

                if (_activeController)
                {
                    // Any controller other than the inventory menu highlights the craft tab.
                    TabsPanel.SetButton(_activeController.GetType() == typeof(InventoryMenuUIController) ? TabsPanel.inventoryTab : TabsPanel.craftTab);
                }
            }
        }

        public void SetActivePanel(GameObject go)
        {
            // Routed through the setter so the tab updates as well.
            activeController = SetActiveController(go);
        }

        public override void SetActive(bool state)
        {
            // The whole canvas is locked while the pack reel spins.
            if (openPackPanel.IsActive()) return;
            base.SetActive(state);

            if (!state)
            {
                // Hiding the canvas also hides the pack panel.
                openPackPanel.SetActive(false);

            }
        }

        #endregion

    }
}
