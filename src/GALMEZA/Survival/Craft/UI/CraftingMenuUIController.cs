/*
 * Parent controller of the crafting menu: it raises OnCraftActivate each time the menu is
 * activated, initializes each child controller, and clears CraftManager's active workbench when
 * disabled.
 */
using System;
using GALMEZA.Patterns;
using GALMEZA.Portable.UI;
using UnityEngine;

namespace GALMEZA.Survival.Craft.UI
{
    public class CraftingMenuUIController : UIControllerParent
    {
        public static event Action OnCraftActivate;

        public override void OnActivate(bool state)
        {
            base.OnActivate(state);

            if (state)
            {
                OnCraftActivate?.Invoke();
            }
        }

        public override void Initialize()
        {
            foreach (var uiController in UIControllers)
            {
                uiController.Initialize();
            }
        }
        
        /// <summary>
        /// Clearing ActiveWorkbench makes the next CreateSlots fall back to Workbench.Null unless a
        /// workbench is set again.
        /// </summary>
        private void OnDisable()
        {
            base.OnDisable();
            if (SingletonMono<CraftManager>.Instance)
            {
                SingletonMono<CraftManager>.Instance.ActiveWorkbench = null;
            }
        }
    }
}
