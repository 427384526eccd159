/*
 * Runs crafting for the workbench the player is using, or for hand crafting when none is set.
 * Recipes and ingredient rows come from the balance database. A started job is kept as a
 * CraftingData row in the game database, keyed by the workbench's save handler id. Choosing a
 * workbench or loading a save reloads that row and, if it holds a job, restarts a coroutine that
 * redraws progress each frame until it completes. StartCraft checks the recipe, takes ingredients
 * times the multiplier and saves the job; CancelCraft refunds them and TakeCrafted adds the
 * results, both deleting the row, while AccelerateCraft trades soft currency for an earlier end
 * time.
 */
using System.Collections;
using System.Collections.Generic;
using GALMEZA.Patterns;
using GALMEZA.Services.Analytics;
using GALMEZA.Survival.Craft.UI;
using GALMEZA.Survival.DataBase;
using GALMEZA.Survival.DataBase.GameClasses;
using GALMEZA.Survival.Enums;
using GALMEZA.Survival.Inventory;
using GALMEZA.Survival.Person;
using GALMEZA.Survival.Person.Level;
using GALMEZA.Survival.SaveLoadModule;
using GALMEZA.Survival.Tips;
using UnityEngine;
using GALMEZA.Survival.UI;
using GALMEZA.Survival.Shop;
using System.Linq;
using SQLite4Unity3d;
using GALMEZA.Portable.Singletons;
using Zenject;

namespace GALMEZA.Survival.Craft
{
    public class CraftManager : SingletonMono<CraftManager>
    {
        [SerializeField]
        public CraftRecepiesUIController RecepiesUiController;
        [SerializeField]
        public CraftPanelUIController PanelUiController;

        /// <summary>
        /// Static events, so listeners need no reference to the instance: OnMultiplierChange fires
        /// only from ChangeMultiplier, OnCraftFinished when the coroutine reaches full progress,
        /// OnItemTaked with the first taken item.
        /// </summary>
        public static event System.Action<int> OnMultiplierChange;
        public static event System.Action OnCraftFinished;
        public static event System.Action<ItemRecord> OnItemTaked;

        /// <summary>
        /// Filled by Zenject injection; fires the ADD_WORKBENCH and CRAFT_OBJECT signals that the
        /// quest observers count.
        /// </summary>
        [Inject]
        private CraftSignal _craftSignal;

        /// <summary>
        /// Multiplier for the next craft; a started job stores its own copy in CraftingData, and
        /// refunds and results use that copy.
        /// </summary>
        private int _multiplier = 1;
        private GameWorkbench _activeWorkbench;
        /// <summary>
        /// The running progress coroutine, or null when none runs; the coroutine also sets it to
        /// null itself when it completes, which CancelCraft and AccelerateCraft check.
        /// </summary>
        private IEnumerator _crafting;
        /// <summary>
        /// Cached job of the current workbench; null means not loaded, and ActiveCraftingData
        /// reloads it from the game database on its next read.
        /// </summary>
        private CraftingData _craftingData;

        public enum CanCraftResult
        {
            Yes,
            Resources,
            Workbench,
            PlayerLevel,
            CantCraft,
        }

        public static bool TestMode = false;

        #region Public Properties

        public int CurrentInstanceId
        {
            get
            {
                return ActiveWorkbench != null ? ActiveWorkbench.InstanceSave.HandlerId : 0;
            }
        }

        public GameWorkbench ActiveWorkbench
        {
            get
            {
                return _activeWorkbench;
            }
            set
            {
                // The field is set first because LoadData reads CurrentInstanceId from it.
                _activeWorkbench = value;
                _craftingData = LoadData(CurrentInstanceId);

                // A saved job for this workbench is resumed: its multiplier and result info are
                // restored and a fresh coroutine redraws its progress from the saved data.
                if (HasActiveCraft)
                {
                    CurrentMultiplier = ActiveCraftingData.Multiplier;
                    PanelUiController.SetCraftInfo(ActiveCraftingData.CraftingPivots);
                    StartCraftCoroutine(ActiveCraftingData);

                }
                else {
                    // No job here, so any coroutine left from the previous workbench is stopped
                    // and the panel is cleared.
                    if (_crafting != null)
                    {
                        StopCoroutine(_crafting);
                        _crafting = null;
                    }
                    CurrentMultiplier = 1;
                    PanelUiController.SetCraftInfo(null);
                }
                RecepiesUiController.CreateSlots();
            }
        }

        #endregion

        #region Unity Methods

        public void Start()
        {
            GameUIManager.Instance.GetController<GameCanvasUIController>().GetController<HudMenuUIContoller>().Craft.Indicate(null);
        }

        /// <summary>
        /// The events are static and outlive this component, so each subscription made here is
        /// undone in OnDisable; the manager also listens to its own OnCraftFinished to show the HUD
        /// indicator.
        /// </summary>
        public void OnEnable() {
            PlayerLevelManager.OnLevelUp += UpdateGameUI;
            GameWorkbench.OnSetActive += SetActiveWorkbench;

            SaveController.OnLoad += ListenLoad;
            CraftManager.OnCraftFinished += UpdateIdicatiorOnCraftFinished;
        }

        public void OnDisable() {
            PlayerLevelManager.OnLevelUp -= UpdateGameUI;
            GameWorkbench.OnSetActive -= SetActiveWorkbench;

            SaveController.OnLoad -= ListenLoad;
            CraftManager.OnCraftFinished -= UpdateIdicatiorOnCraftFinished;
        }

        #endregion

        /// <summary>
        /// Runs after a save is loaded; the id argument is ignored and the job is reloaded for the
        /// current workbench, but unlike the ActiveWorkbench setter no old coroutine is stopped and
        /// no slots are rebuilt.
        /// </summary>
        private void ListenLoad(int id)
        {
            _craftingData = LoadData(CurrentInstanceId);

            if (HasActiveCraft)
            {
                CurrentMultiplier = ActiveCraftingData.Multiplier;
                PanelUiController.SetCraftInfo(ActiveCraftingData.CraftingPivots);
                StartCraftCoroutine(ActiveCraftingData);
            }
            else
            {
                CurrentMultiplier = 1;
                PanelUiController.SetCraftInfo(null);
            }
        }

        #region Public Methods

        public void SetActiveWorkbench(GameWorkbench gwb)
        {
            GameUIManager.Instance
                .SetActiveController<PlayerCanvasUIController>(true)
                .SetActiveController<CraftingMenuUIController>(true);

            ActiveWorkbench = gwb;
            // A workbench the player uses is one the player has, for the quests.
            foreach (var balance in gwb.WbBalances)
                _craftSignal.Fire(EventConstants.Craft.ADD_WORKBENCH, (int)balance.WorkbenchType + "|" + balance.Level, string.Empty);
        }
        
        public void UpdateIdicatiorOnCraftFinished() {
            if(GameUIManager.Instance)
                GameUIManager.Instance.GetControllerRecursive<HudMenuUIContoller>().Craft.Indicate("!");
        }

        public void UpdateGameUI(float level)
        {
            // Counts pivot rows unlocked at exactly this level: 12 rows with PlayerLevel up to 5
            // minus 9 up to 4 gives 3, shown on the HUD, while 0 clears it and skips rebuilding
            // slots; the float level is truncated, so 4.9 counts as 4.
            var count = GetAvalibleRecepiesByLevel((int)level).Count - GetAvalibleRecepiesByLevel((int)level - 1).Count;

            if (GameUIManager.Instance)
                GameUIManager.Instance.GetControllerRecursive<HudMenuUIContoller>().Craft.Indicate(count > 0 ? count.ToString() : null);

            if (count > 0) RecepiesUiController.CreateSlots();

        }

        #region Recepies

        public List<CraftPivot> GetAllRecepies()
        {
            return DataBaseManager.BalanceDataBase.Table<CraftPivot>().ToList();
        }

        /// <summary>
        /// The default type 0 gives the rows that need no workbench, the same meaning CanCraft
        /// gives type 0.
        /// </summary>
        public List<CraftPivot> GetAvalibleRecepies(int wbType = 0)
        {
            var list = DataBaseManager.BalanceDataBase
                .Table<CraftPivot>()
                .Where(x => x.WorkbenchType == wbType).ToList();
            return list;
        }

        public static List<CraftPivot> GetAvalibleRecepiesByLevel(int playerLevel = 100)
        {
            var list = DataBaseManager.BalanceDataBase
                .Table<CraftPivot>()
                .Where(x => x.PlayerLevel <= playerLevel).ToList();
            return list;
        }

        #endregion

        #region Multiple Crafting

        public int CurrentMultiplier
        {
            get { return _multiplier; }
            // Mathf.Clamp checks the minimum first, so a value below 1 becomes 1 and larger values
            // stay; unlike ChangeMultiplier this raises no OnMultiplierChange.
            set { _multiplier = Mathf.Clamp(value, 1, value); }
        }

        /// <summary>
        /// Steps the multiplier by delta and floors it at 1: 2 with delta -3 gives -1, stored as 1;
        /// listeners get the new value, which is also returned.
        /// </summary>
        public int ChangeMultiplier(int delta)
        {
            _multiplier += delta;

            if (_multiplier < 1)
                _multiplier = 1;

            if (OnMultiplierChange != null)
                OnMultiplierChange(_multiplier);

            return _multiplier;
        }

        #endregion

        #region Start

        /// <summary>
        /// Starts one craft of the recipe at the current multiplier: checks it, takes the
        /// resources, saves the job under the active workbench and runs its progress.
        /// </summary>
        public void StartCraft(CraftPivot[] pivots)
        {
            if (pivots == null || pivots.Length == 0)
            {
                Debug.LogError("[CraftManager] -> StartCraft without recipe");
                return;
            }

            if (HasActiveCraft)
            {
                Debug.LogWarning("[CraftManager] -> StartCraft: a craft is already running");
                return;
            }

            // Ingredient rows are looked up by the first pivot's recipe id; the job also stores
            // only that pivot's id and time.
            var records = DataBaseManager.BalanceDataBase.Table<CraftRecord>().Where(rec => rec.RecepieId == pivots[0].RecepieId).ToArray();
            var canCraft = CanCraft(pivots, records);
            if (canCraft != CanCraftResult.Yes)
            {
                Debug.LogWarning("[CraftManager] -> StartCraft: can't craft, " + canCraft);
                return;
            }

            // Resources are taken before the job is saved, and the job carries the multiplier so
            // refunds and taken results match it after CurrentMultiplier is reset.
            DiscardResources(records, CurrentMultiplier);
            _craftingData = new CraftingData(CurrentInstanceId, pivots[0].RecepieId, pivots[0].Time, CurrentMultiplier, TimeManager.CurrentDateTime);
            SaveData(_craftingData);

            AnalyticsService.SendEvent("Craft", "Started", GameConveter.ToName(pivots[0].ResultId));
            StartCraftCoroutine(_craftingData);
        }

        #endregion

        #region Cancel/Finish

        public void CancelCraft()
        {
            // Only a running coroutine can be cancelled; once progress reaches 1 the coroutine
            // clears _crafting, so a finished craft must be taken instead.
            if (_crafting == null)
            {
                Debug.LogError("Craft Not Started");
                return;
            }

            StopCoroutine(_crafting);
            if (ActiveCraftingData != null)
            {
                // Refunds the ingredients at the job's own multiplier, then removes the saved job.
                DiscardResources(ActiveCraftingData.Records, ActiveCraftingData.Multiplier, true);
                DeleteData(ActiveCraftingData);
            }
            _craftingData = null;
            _crafting = null;
            PanelUiController.SetState(CraftPanelUIController.CraftStates.Recipie);
        }

        #endregion

        /// <summary>
        /// Checks run in order: level, workbench, then resources, and the first failure is
        /// returned; pivots must hold at least one item, as only pivots[0] is read.
        /// </summary>
        public CanCraftResult CanCraft(CraftPivot[] pivots, CraftRecord[] craftRecords)
        {
            if (TestMode) return CanCraftResult.Yes;

            if (pivots[0].PlayerLevel > (int)SingletonMonoBehaviour<PlayerLevelManager>.Instance.GetLevel())
            {
                return CanCraftResult.PlayerLevel;
            }

            // Type 0 needs no workbench; otherwise only the first balance of the active workbench
            // is compared, after casting its type to byte.
            if (pivots[0].WorkbenchType != 0)
            {
                if (ActiveWorkbench == null || pivots[0].WorkbenchType != (byte)ActiveWorkbench.WbBalances[0].WorkbenchType)
                    return CanCraftResult.Workbench;
            }

            if (!HasEnoughResources(craftRecords, CurrentMultiplier))
            {
                return CanCraftResult.Resources;
            }

            return CanCraftResult.Yes;
        }

        #region Resources
        /// <summary>
        /// Sums all inventory stacks with the resource's id: 3 wood at multiplier 2 needs 6, and
        /// stacks of 4 and 3 pass. The first short ingredient gives false; no ingredients gives
        /// true.
        /// </summary>
        public static bool HasEnoughResources(CraftRecord[] craftRecords, int multiplier = 1)
        {
            if (TestMode) return true;

            foreach (var craftRecord in craftRecords)
            {
               var recs =  AutoSingletonMonoBehaviour<ItemStorageManager>.Instance.inventoryStorage.AllRecords.Where(rec => rec.Id == craftRecord.ResourceId);
                if(recs != null)
                    if (recs.Sum(x => x.Count) >= craftRecord.ResourceCount * multiplier) continue;
                return false;
            }

            return true;
        }

        /// <summary>
        /// With isAdd false, takes ResourceCount times multiplier of each ingredient from the
        /// record FilteredRecord finds; with isAdd true, gives that amount back to the inventory.
        /// </summary>
        public static void DiscardResources(CraftRecord[] craftRecords, int multiplier, bool isAdd = false)
        {
            foreach (var craftRecord in craftRecords)
            {
                var itemRec = AutoSingletonMonoBehaviour<ItemStorageManager>.Instance.inventoryStorage.FilteredRecord(rec => rec.Id == craftRecord.ResourceId);

                if (isAdd)
                {
                     ItemRecord recToAdd = null;

                    if (itemRec != null)
                    {
                        recToAdd = new ItemRecord(itemRec);
                        recToAdd.Count = craftRecord.ResourceCount * multiplier;
                    }
                    else
                        recToAdd = new ItemRecord(craftRecord.ResourceId, GameConveter.ToName(craftRecord.ResourceId), craftRecord.ResourceCount * multiplier);


                    var result = AutoSingletonMonoBehaviour<ItemStorageManager>.Instance.Add(recToAdd, null);

                    if (result != null) Debug.LogError("[CraftManager] Discard : Item Losed " + result);
                }
                else if (itemRec != null) ItemStorageManager.Discard(itemRec, craftRecord.ResourceCount * multiplier);
                else Debug.LogError("[CraftManager] Try to discard null");
            }
        }
        #endregion

        #region Craft From DataBase

        public void StartCraftCoroutine(CraftingData data)
        {
            Debug.Log("[CraftManager] -> StartCraftCoroutine " + data);

            // Only one progress coroutine runs at a time: an old one is stopped and the panel
            // reset before the new one starts.
            if (_crafting != null)
            {
                StopCoroutine(_crafting);

                _crafting = null;
                PanelUiController.SetState(CraftPanelUIController.CraftStates.None);
            }

            _crafting = Craft(data);
            StartCoroutine(_crafting);
        }

        public IEnumerator Craft(CraftingData data = null)
        {
            if (data == null)
            {
                Debug.LogWarning("[CraftManager] -> Craft  With All Data");
                yield break;
            }

            Debug.Log("[CraftManager] -> CraftProgress: " + data.IsInitialized);

            PanelUiController.SpawnResults(data.CraftingPivots);
            PanelUiController.SetState(CraftPanelUIController.CraftStates.Progress);


            // Checked once per frame on data.Progress; the bar is fed CurrentTime and TotalTime in
            // seconds.
            while (data.Progress < 1)
            {
                PanelUiController.craftProgressController.UpdateCraftProgress(data.CurrentTime.TotalSeconds, data.TotalTime.TotalSeconds);
                yield return null;
            }

            PanelUiController.SetState(CraftPanelUIController.CraftStates.Take);
            // The multiplier for the next craft goes back to 1; the finished job keeps its own for
            // TakeCrafted.
            CurrentMultiplier = 1;
            if (OnCraftFinished != null) OnCraftFinished();
            _crafting = null;

        }

        #endregion

        public void TakeCrafted()
        {

            if(ActiveCraftingData == null)
            {
                Debug.LogError("[CraftManager] Try to take null item;");
                return;
            }

            var pivots = ActiveCraftingData.CraftingPivots;
            Debug.LogWarning("[CraftManager] -> TakeCrafted " + pivots.Length);
            var itemsToAdd = new List<ItemRecord>(pivots.Length);

            for (int i = 0; i < pivots.Length; i++)
            {
                // One item per pivot, scaled by the job's saved multiplier: a pivot giving 2
                // planks at multiplier 3 adds 6.
                itemsToAdd.Add(new ItemRecord(pivots[i].ResultId, GameConveter.ToName(pivots[i].ResultId), pivots[i].ResultCount * ActiveCraftingData.Multiplier));
                Debug.LogWarning("[CraftManager] -> TakeCrafted " + itemsToAdd[i]);

                AnalyticsService.SendEvent("Craft", "Finished", itemsToAdd[i].Name);
            }

            // When the inventory cannot take every result, a tip is shown and the job stays saved
            // so it can be taken later.
            if (!AutoSingletonMonoBehaviour<ItemStorageManager>.Instance.CanAdd(itemsToAdd, AutoSingletonMonoBehaviour<ItemStorageManager>.Instance.inventoryStorage))
            {
                AutoSingletonMonoBehaviour<TipsManager>.Instance.AddTip("Inventory is full!", 3f, 0);
                return;
            }

            var result = AutoSingletonMonoBehaviour<ItemStorageManager>.Instance.Add(itemsToAdd, null);

            if (result != null && result.Count > 0)
            {
                Debug.LogWarning("[CraftManager] -> TakeCrafted  Extra " + result.Count);
                return;
            }

            DeleteData(ActiveCraftingData);
            _craftingData = null;

            // The craft is complete once its items are taken; the quest observers count them.
            foreach (var item in itemsToAdd)
                _craftSignal.Fire(EventConstants.Craft.CRAFT_OBJECT, item.Id.ToString(), item.Count.ToString());

            if (OnItemTaked != null)
                OnItemTaked(itemsToAdd.FirstOrDefault());

            PanelUiController.SetState(CraftPanelUIController.CraftStates.Recipie);
            PanelUiController.SetCraftInfo(pivots);

        }

        #region Acceleration

        public void AccelerateCraft()
        {
            int soft = Wallet.GetCurrency("SOFT");

            // With no soft currency the shop for it opens and the job is left unchanged.
            if (soft == 0)
            {
                ShopManager.OpenShopAdsSoft();
                return;
            }

            if (_crafting == null)
            {
                Debug.LogError(" AccelerateCraft (_crafting == null) ");
                return;
            }

            Debug.LogWarning("TOTAL SEC: " + ActiveCraftingData.CurrentTime.TotalSeconds);

            // One soft unit buys one second: with 120 s of CurrentTime and 50 soft, all 50 are
            // spent and EndTime moves 50 s earlier; with 30 s and 50 soft, 30 are spent.
            if (ActiveCraftingData.CurrentTime.TotalSeconds > soft)
            {
                AnalyticsService.SendEvent("Craft", "Acceleration: ", soft.ToString());

                ActiveCraftingData.EndTime = ActiveCraftingData.EndTime.AddSeconds(-soft);
                Wallet.Spend("SOFT", soft);
            }
            else
            {
                AnalyticsService.SendEvent("Craft", "Acceleration: ", ((int)ActiveCraftingData.CurrentTime.TotalSeconds).ToString());

                // The price is the seconds cut to a whole number, while EndTime moves by the full
                // fractional amount.
                Wallet.Spend("SOFT", Mathf.Abs( (int)ActiveCraftingData.CurrentTime.TotalSeconds));
                ActiveCraftingData.EndTime = ActiveCraftingData.EndTime.AddSeconds(-ActiveCraftingData.CurrentTime.TotalSeconds);
            }

            SaveData(ActiveCraftingData);

            StopCoroutine(_crafting);
            _crafting = Craft(ActiveCraftingData);
            StartCoroutine(_crafting);

        }
        #endregion

        #region Save Load

        public CraftingData ActiveCraftingData
        {
            get
            {
                // Loads lazily; while no job exists, the query runs again on every read.
                if (_craftingData == null) _craftingData = LoadData(CurrentInstanceId);
                return _craftingData;
            }
        }


        public bool HasActiveCraft
        {
            get
            {
                return ActiveCraftingData != null && ActiveCraftingData.IsInitialized;
            }
        }

        private void SaveData(CraftingData data)
        {
            if (data == null)
            {
                Debug.LogError("[CraftManager] -> SaveGameFiles Data NULL");
                return;
            }

            Debug.LogWarning("[CraftManager] -> SaveGameFiles Data!");
            DataBaseManager.GameDataBase.WriteSingle(data);
        }

        private void DeleteData(CraftingData data)
        {
            if (data == null)
            {
                Debug.LogError("[CraftManager] -> Delete Data NULL");
            }

            DataBaseManager.GameDataBase.Delete(data);
        }

        public CraftingData LoadData(int instanceId)
        {
            return DataBaseManager.GameDataBase.Table<CraftingData>().FirstOrDefault(x => x.InstanceId == instanceId);
        }

        #endregion

        #endregion
    }
}
