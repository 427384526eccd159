/*
 * Drives the crafting panel that shows one recipe's results, its required resources and a craft
 * state. SetCraftInfo is the entry point: it stores the pivots in _activePivot and spawns pooled
 * result slots. It then has the check panel build the resource list and button state, and picks a
 * CraftStates value that decides which child controller and whether the take panel are visible.
 * While CraftManager reports an active craft, that craft's stored pivots and state replace
 * whatever was passed in. Multiplier changes from CraftManager trigger a rebuild through
 * UpdateResourcesSlots, and the button handlers forward start, cancel, accelerate and take to
 * CraftManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GALMEZA.Survival.DataBase.GameClasses;
using GALMEZA.Localization;
using GALMEZA.Patterns;
using GALMEZA.Portable.Pool;
using GALMEZA.Portable.Singletons;
using GALMEZA.Portable.UI;
using GALMEZA.Survival.DataBase;
using GALMEZA.Survival.Enums;
using GALMEZA.Survival.Inventory;
using GALMEZA.Survival.Person;
using GALMEZA.Survival.UI;
using UnityEngine;
using UnityEngine.UI;

namespace GALMEZA.Survival.Craft.UI
{
    public class CraftPanelUIController : UIControllerParent
    {
        [SerializeField] private CraftCheckUIController checkPanelController;
        [SerializeField] public CraftProgressUIConroller craftProgressController;

        [SerializeField] private Transform      _resultsRoot;
        [SerializeField] private GameObject     _resourcePrefab;

        /// <summary>
        /// Pivots last handed to SetCraftInfo; StartCraft and UpdateResourcesSlots reuse them.
        /// </summary>
        private CraftPivot[] _activePivot;

        [Header("Description")]
        [SerializeField] private Text PanelName;
        [SerializeField] private Text DescriptionText;

        [Space(10)] public GameObject TakePanel;
        
        public enum CraftStates
        {
            None,
            Recipie,
            Progress,
            Take,
            CantCraft
        }

        /// <summary>
        /// Each slot spawned by SpawnResults is appended here.
        /// </summary>
        private List<SimpleUISlot> _resultSlots = new List<SimpleUISlot>();

        /// <summary>
        /// The None state hides every child controller and the take panel until a recipe is chosen.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            SetState(CraftStates.None);
        }

        /// <summary>
        /// Subscribes here so that multiplier changes rebuild the panel only while it is enabled.
        /// </summary>
        protected override void OnEnable()
        {
            CraftManager.OnMultiplierChange += UpdateResourcesSlots;
        }
        
        protected override void OnDisable()
        {
            CraftManager.OnMultiplierChange -= UpdateResourcesSlots;
        }

        /// <summary>
        /// Rebuilds from the stored pivots, then sets the timer to the first pivot's time times
        /// factor, e.g. time 30 and factor 3 give "90", overwriting the text CreateRecipeSlots
        /// wrote.
        /// </summary>
        public void UpdateResourcesSlots(int factor)
        {
            SetCraftInfo(_activePivot);
            checkPanelController.UpdateCraftTime((_activePivot.First().Time *factor).ToString());
        }

        public void SetCraftInfo(CraftPivot[] pivot)
        {
            // Stored before the active-craft check, so it is updated even when the active craft's
            // pivots are displayed instead.
            _activePivot = pivot;

            // An ongoing craft takes priority: the panel shows the craft's own pivots and state,
            // not the requested recipe.
            if (CraftManager.Instance.HasActiveCraft)
            {
                SetState(CraftManager.Instance.ActiveCraftingData.CraftState);
                SpawnResults(CraftManager.Instance.ActiveCraftingData.CraftingPivots);
                CreateRecipeSlots(CraftManager.Instance.ActiveCraftingData.CraftingPivots);
                Debug.Log("[CraftUIController] Try set info with active craft.");
                Debug.Log("ActiveCraftingData: " + CraftManager.Instance.ActiveCraftingData);
                Debug.Log("ActiveWorkbench: " + CraftManager.Instance.ActiveWorkbench);
                return;
            }
            
            // Both calls accept null, clearing the result and resource slots before the empty case
            // below returns.
            SpawnResults(pivot);
            CreateRecipeSlots(pivot);
            
            if (pivot == null || pivot.Length == 0)
            {
                SetState(CraftStates.None);
                if (PanelName)
                {
                    PanelName.text = String.Empty;
                }
                
                return;
            }
            
            SetState(CraftStates.Recipie);

            if (PanelName)
            {
                PanelName.text = LocalizationManager.GetItemName(GameConveter.ToName(pivot[0].ResultId)).InsertSymbol(' ');
            }
            
            InitializeDescription(GameConveter.ToName(pivot[0].ResultId));
        }

        /// <summary>
        /// Shows an item that no recipe produces: a single result slot, no resources, its name and
        /// description, and a disabled craft button with the cannot-be-created message. Skipped
        /// while a craft is active.
        /// </summary>
        public void SetCraftInfoUnable(CraftRecord result)
        {
            if (CraftManager.Instance.HasActiveCraft)
            {
                Debug.Log("[CraftUIController] Try set info with active craft.");
                return;
            }

            SpawnResults(new CraftPivot(result.ResourceId, 1));
            CreateRecipeSlots(null);
            
            
            InitializeName(result.ResourceId);

            InitializeDescription(GameConveter.ToName(result.ResourceId));

            // Called after CreateRecipeSlots(null), which returns before setting the button; a
            // null pivot is accepted because the CantCraft branch never reads it.
            checkPanelController.SetActiveCraftButton(CraftManager.CanCraftResult.CantCraft, null);

            // Recipie state is used so that the check panel, which holds the message, becomes
            // visible.
            SetState(CraftStates.Recipie);
        }

        public void InitializeName(int ResourceId)
        {
            if (PanelName)
            {
                PanelName.text = LocalizationManager.GetItemName(GameConveter.ToName(ResourceId)).InsertSymbol(' ');
            }
        }
        
        public void InitializeDescription(string recordName)
        {
            if(DescriptionText)
            {
                // Looks up the description under the "Description." category using the cleaned
                // item name.
                DescriptionText.text = LocalizationManager.GetValueWithinCategory("Description.", GameConveter.ClearName(recordName));
            }
        }

        /// <summary>
        /// Earlier result slots are despawned first; params lets a single pivot be passed directly,
        /// and null leaves the root empty.
        /// </summary>
        public void SpawnResults(params CraftPivot[] pivots)
        {
            GALMEZA.Portable.Singletons.AutoSingletonMonoBehaviour<SmartPool>.Instance.DespawnAll(_resultsRoot);
            if (pivots == null) return;
            
            foreach (var craft in pivots)
            {
                var newSlot = GALMEZA.Portable.Singletons.AutoSingletonMonoBehaviour<SmartPool>.Instance.Spawn(_resourcePrefab, _resultsRoot, Vector3.one);
                var runtimeSlot = newSlot.GetComponent<SimpleUISlot>();
                _resultSlots.Add(runtimeSlot);

                runtimeSlot.Clear();
                // Totals above one show as x plus the total, e.g. ResultCount 2 at multiplier 3
                // shows "x6"; a total of 1 shows no text.
                runtimeSlot.Init(craft.ResultCount * CraftManager.Instance.CurrentMultiplier  > 1 
                                        ? "x" + craft.ResultCount * CraftManager.Instance.CurrentMultiplier 
                                        : String.Empty, 
                                            GameConveter.ToSprite(craft.ResultId));
                
                runtimeSlot.BackdroundColor = Color.clear;
            }
        }

        /// <summary>
        /// Resources come from every CraftRecord sharing the first pivot's RecepieId, and the craft
        /// time and CanCraft verdict also use pivots[0]. Null or empty pivots clear the resource
        /// list and leave the button and timer untouched.
        /// </summary>
        public void CreateRecipeSlots(CraftPivot[] pivots)
        {
            if (pivots == null || pivots.Length == 0)
            {
                checkPanelController.SpawnRecepies(null, null);
                Debug.LogWarning("[CraftPanel] Cant Craft Without Pivot");
                return;
            }
            
            var recipies = DataBaseManager.BalanceDataBase.Table<CraftRecord>().Where(rec => rec.RecepieId == pivots.First().RecepieId).ToArray();

            checkPanelController.SpawnRecepies(recipies);
            checkPanelController.UpdateCraftTime((pivots[0].Time * CraftManager.Instance.CurrentMultiplier).ToString());
            checkPanelController.SetActiveCraftButton(CraftManager.Instance.CanCraft(pivots, recipies), pivots[0]);
        }

        /// <summary>
        /// Maps each state to the active child controller and whether TakePanel shows; CantCraft
        /// changes nothing and unknown values throw.
        /// </summary>
        public void SetState(CraftStates craftState)
        {
            Debug.Log("[CraftProgressUIController] -> Set State " + craftState);
            
            switch (craftState)
            {
                case CraftStates.None:
                    SetActiveController(null);
                    
                    TakePanel.SetActive(false);
                    break;
                
                case CraftStates.Recipie:
                    SetActiveController(checkPanelController);
                    TakePanel.SetActive(false);
                    break;
                
                case CraftStates.Progress:
                    SetActiveController(craftProgressController);
                    
                    TakePanel.SetActive(false);
                    break;

                case CraftStates.Take:
                    SetActiveController(null);
                    TakePanel.SetActive(true);
                    break;
                
                case CraftStates.CantCraft:
                    
                    break;

                default:
                    throw new ArgumentOutOfRangeException(nameof(craftState), craftState, null);
            }
        }

        public void TakeCrafted()
        {
            CraftManager.Instance.TakeCrafted();
        }

        public void StartCraft()
        {
            CraftManager.Instance.StartCraft(_activePivot);
        }
        
        public void CancelCraft()
        {
            CraftManager.Instance.CancelCraft();
        }

        public void AccelerateCraft()
        {
            CraftManager.Instance.AccelerateCraft();
        }
    }
}
