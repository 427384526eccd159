/*
 * Fills the recipe-check panel of the crafting UI and shows whether the selected recipe can be
 * crafted. SpawnRecepies rebuilds one pooled slot for each required resource. Each slot compares
 * what the inventory holds with the amount needed at the current craft multiplier. Clicking a slot
 * asks the recipes list to show recipes that produce that resource. SetActiveCraftButton switches
 * between the craft button and a message panel based on a CraftManager verdict, and raises
 * OnCraftInfoSet with the outcome. The remaining methods forward multiplier changes to
 * CraftManager and set the timer label text.
 */
using System;
using System.Linq;
using GALMEZA.Survival.DataBase.GameClasses;
using GALMEZA.Portable.Pool;
using GALMEZA.Portable.Singletons;
using GALMEZA.Portable.UI;
using GALMEZA.Survival.Enums;
using GALMEZA.Survival.Inventory;
using GALMEZA.Survival.UI;
using UnityEngine;
using UnityEngine.UI;

namespace GALMEZA.Survival.Craft.UI
{
    public class CraftCheckUIController : UIController
    {
        [SerializeField] private Transform      _resourcesRoot;
        [SerializeField] private GameObject     _resourcePrefab;

        [Header("Multiplier")]
        [SerializeField] private Text           TimerText;
        [SerializeField] private GameObject     NotEnoughtPanel;
        [SerializeField] private Text           NotEnoughtText;

        [SerializeField] private GameObject     ActivateButton;

        /// <summary>
        /// Raised by SetActiveCraftButton: true only for CanCraftResult.Yes, false for every other
        /// handled result.
        /// </summary>
        public static event Action<bool> OnCraftInfoSet;

        /// <summary>
        /// Pooled slots under root are despawned first, so a null records array leaves the panel
        /// empty instead of holding stale entries; root defaults to the serialized resources root.
        /// </summary>
        public void SpawnRecepies(CraftRecord[] records, Transform root = null)
        {
            if (root == null) root     = _resourcesRoot;
            
            GALMEZA.Portable.Singletons.AutoSingletonMonoBehaviour<SmartPool>.Instance.DespawnAll(root);

            if (records == null) return;
            foreach (var craftRecord in records)
            {
                var newSlot = GALMEZA.Portable.Singletons.AutoSingletonMonoBehaviour<SmartPool>.Instance.Spawn(_resourcePrefab, root, Vector3.one);

                var runtimeSlot = newSlot.GetComponent<SimpleUISlot>();

                var readyResources = GALMEZA.Portable.Singletons.AutoSingletonMonoBehaviour<ItemStorageManager>.Instance.inventoryStorage.AllRecords
                    .Where(x => x.Id == craftRecord.ResourceId)
                    .ToList();

                // Stacks with the same id are summed across the inventory, e.g. stacks of 4 and 1
                // give 5; needing 3 at multiplier 2 then shows "5/6" in the red-grey colour, since
                // 5 < 6.
                var sumCount = readyResources.Sum(x => x.Count);
                
                var count = $"{sumCount}/{craftRecord.ResourceCount * CraftManager.Instance.CurrentMultiplier}";
                
                runtimeSlot.Clear();
                runtimeSlot.Init(count, GameConveter.ToSprite(craftRecord.ResourceId), Color.white);

                runtimeSlot.SetTextColor(readyResources == null || sumCount < craftRecord.ResourceCount * CraftManager.Instance.CurrentMultiplier
                    ? Color.red + Color.grey
                    : Color.white);

                // The record is passed as click data and cast back, so clicking a resource asks
                // the recipes list to show recipes whose result is that resource.
                runtimeSlot.SetCallback((s, obj) =>
                {
                    CraftManager.Instance.RecepiesUiController.CreateSlotsByResult(obj as CraftRecord);
                }, craftRecord);
            }
        }

        /// <summary>
        /// The pivot is only read for Workbench and PlayerLevel, so CantCraft may be passed with a
        /// null pivot; unknown states throw.
        /// </summary>
        public void SetActiveCraftButton(CraftManager.CanCraftResult state, CraftPivot pivot)
        {
            switch (state)
            {
                case CraftManager.CanCraftResult.Yes:
                    ActivateButton.SetActive(true);
                    NotEnoughtPanel.SetActive(false);
                    OnCraftInfoSet?.Invoke(true);
                    break;
                
                case CraftManager.CanCraftResult.Resources:
                    ActivateButton.SetActive(false);
                    NotEnoughtPanel.SetActive(true);
                    NotEnoughtText.enabled = true;
                    NotEnoughtText.text = "Not enought resources.";
                    NotEnoughtText.color   = (Color.red + Color.gray);
                    OnCraftInfoSet?.Invoke(false);
                    break;
                
                case CraftManager.CanCraftResult.Workbench:
                    ActivateButton.SetActive(false);
                    NotEnoughtPanel.SetActive(true);
                    NotEnoughtText.enabled = true;
                    NotEnoughtText.color   = (Color.red + Color.gray);
                    // The workbench type number is cast to the Workbench enum, so the message
                    // shows the enum member name.
                    NotEnoughtText.text = "I need a " + (Workbench) pivot.WorkbenchType;
                    OnCraftInfoSet?.Invoke(false);
                    break;
                
                case CraftManager.CanCraftResult.PlayerLevel:
                    ActivateButton.SetActive(false);
                    NotEnoughtPanel.SetActive(true);
                    NotEnoughtText.enabled = true;
                    NotEnoughtText.color   = (Color.red + Color.gray);
                    NotEnoughtText.text = "Level " + pivot.PlayerLevel;
                    OnCraftInfoSet?.Invoke(false);
                    break;
                
                case CraftManager.CanCraftResult.CantCraft:
                    ActivateButton.SetActive(false);
                    NotEnoughtPanel.SetActive(true);
                    NotEnoughtText.enabled = true;
                    NotEnoughtText.color   = (Color.red + Color.gray);
                    NotEnoughtText.text    = "This item can not be created.";
                    OnCraftInfoSet?.Invoke(false);
                    break;
                
                default:
                    throw new ArgumentOutOfRangeException(nameof(state), state, null);
            }
        }

        /// <summary>
        /// Passes the delta straight to CraftManager, which owns the multiplier value.
        /// </summary>
        public void ChangeMultiplier(int delta)
        {
            CraftManager.Instance.ChangeMultiplier(delta);
        }

        /// <summary>
        /// Takes preformatted text; callers pass the pivot time already multiplied.
        /// </summary>
        public void UpdateCraftTime(string text)
        {
            TimerText.text = text;
        }
    }
}
