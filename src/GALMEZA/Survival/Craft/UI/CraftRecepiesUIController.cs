/*
 * Builds the list of craftable recipes for the crafting menu and picks which one the panel shows.
 * CreateSlots asks CraftManager for recipes available at the active workbench type and shows the
 * first recipe's pivots right away. It also spawns one button per pivot; clicking a button resets
 * the multiplier and shows all pivots of that recipe. CreateSlotsByResult looks up a recipe by the
 * item it produces and highlights the matching button, or shows the item as uncraftable.
 */
using System.Linq;
using GALMEZA.Survival.DataBase.GameClasses;
using GALMEZA.Localization;
using GALMEZA.Patterns;
using GALMEZA.Portable.Singletons;
using GALMEZA.Portable.UI;
using GALMEZA.Portable.UI.Modules;
using GALMEZA.Survival.DataBase;
using GALMEZA.Survival.Enums;
using GALMEZA.Survival.Person.Level;
using UnityEngine;

namespace GALMEZA.Survival.Craft.UI
{
    public class CraftRecepiesUIController : UIController
    {
        [SerializeField] public SpawnerUIModule _spawner;
        [SerializeField] private GameButtonGroup _group;

        public void CreateSlots()
        {
            _spawner.Clear();
            _group.Clear();

            // Without a PlayerLevelManager the slots stay cleared and nothing is shown.
            if (!SingletonMonoBehaviour<PlayerLevelManager>.Instance) return;
            var playerLevelInt = (int) SingletonMonoBehaviour<PlayerLevelManager>.Instance.GetLevel();
            
            // The workbench type comes from the active workbench's first balance entry, or
            // Workbench.Null when no workbench is set.
            var avalible = CraftManager.Instance
                .GetAvalibleRecepies((int) (CraftManager.Instance.ActiveWorkbench ? CraftManager.Instance.ActiveWorkbench.WbBalances.FirstOrDefault().WorkbenchType : Workbench.Null));

            if (avalible.Count > 0)
            {
                CraftManager.Instance.PanelUiController.SetCraftInfo(avalible.Where(x => x.RecepieId == avalible[0].RecepieId).ToArray());
            }
            
            foreach (var recepie in avalible)
            {
                var handledSlot = _spawner.Spawn();
                _group.Add(handledSlot.GetComponent<GameButton>());
                
                handledSlot.Clear();
                var itemName = GameConveter.ToName(recepie.ResultId);
                var icon = itemName.ToSprite();
                // Recipes above the player's level still get a button, but it is greyed out.
                var backColor  = recepie.PlayerLevel <= playerLevelInt ? Color.white : Color.grey;

                var name       = LocalizationManager.GetItemName(itemName);

             

                handledSlot.Init(name, icon, backColor);

                handledSlot.SetCallback((s, obj) =>
                {
                    // Reset before SetCraftInfo because the panel reads CurrentMultiplier when
                    // building counts and time.
                    CraftManager.Instance.CurrentMultiplier = 1;
                    CraftManager.Instance.PanelUiController.SetCraftInfo(avalible.Where(x => x.RecepieId == recepie.RecepieId).ToArray());
                }, recepie);

                handledSlot.BackdroundColor = backColor;
            }
        }
        
        /// <summary>
        /// Keeps only recipes whose result is the given resource and shows the first matching
        /// recipe's pivots; if none match, the panel shows the resource as uncraftable. The button
        /// is found through the pivot stored as its click data, and the group selection is cleared
        /// when no button matches.
        /// </summary>
        public void CreateSlotsByResult(CraftRecord craftRecord)
        {
            var avalible = CraftManager.Instance.GetAllRecepies();
            avalible.RemoveAll(pivot => pivot.ResultId != craftRecord.ResourceId);
            
            if (avalible.Count > 0)
            {
                var pivots =  avalible.Where(x => x.RecepieId == avalible[0].RecepieId).ToArray();
                CraftManager.Instance.PanelUiController.SetCraftInfo(pivots);
                
                var slot = _spawner.GetSlot(x=> ((CraftPivot)x.OnClickData).ResultId == craftRecord.ResourceId);

                if (slot)
                {
                    _group.SetActiveToggle(slot.GetComponent<GameButton>());
                }
                else
                {
                    _group.Clear();
                }
            }
            else
            {
                CraftManager.Instance.PanelUiController.SetCraftInfoUnable(craftRecord);
            }
        }

        public override void Initialize()
        {
            CreateSlots();
        }
    }
}
