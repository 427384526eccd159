/*
 * Drives an in-game hint system. Each frame it scans an ordered list of condition objects and
 * takes the first one whose message is not yet shown and whose condition holds. It runs the action
 * with the same message id, records that id and any linked ids as shown, and raises
 * OnCompleteCondition. The list of shown ids is the shared state: it is seeded from a progress
 * file at startup, replaced from the save database when SaveController loads, written back when it
 * saves, and read by IsShowed and IsTutorialComplete. Awake must load the configuration and build
 * the action and condition lists before the additive UI scene is requested. Actions report
 * completion through RaiseOnCompleteAction, which each one receives in its constructor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using GALMEZA.Patterns;
using static GALMEZA.Patterns.Base;
using GALMEZA.Reusable.SceneLoader;
using GALMEZA.Portable.Singletons;
using GALMEZA.Survival.HelperSystem.Actions;
using GALMEZA.Survival.HelperSystem.Data;
using GALMEZA.Survival.SaveLoadModule;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using GALMEZA.SaveSystem.Database;
using GALMEZA.Survival.HelperSystem.Conditions;
using GALMEZA.Survival.HelperSystem.Containers;
using GALMEZA.Survival.UI.Helper;

namespace GALMEZA.Survival.HelperSystem
{

    /// <summary>
    /// One instance exists through AutoSingletonMonoBehaviour. The HelperEventListener on the same
    /// GameObject is fetched in Awake and driven from LateUpdate, so it runs after this frame's
    /// condition checks.
    /// </summary>
    public sealed class HelperController : AutoSingletonMonoBehaviour<HelperController>
    {
        /// <summary>
        /// The leading slash is needed because the name is appended by plain string concatenation
        /// to persistentDataPath or streamingAssetsPath, not joined with Path.Combine.
        /// </summary>
        private const string CONFIG_FILE_NAME = "/helperConfig.xml";
        /// <summary>
        /// Has no extension, as Resources.Load expects. It is the third and last source tried by
        /// LoadConfig before it falls back to an empty list.
        /// </summary>
        private const string CONFIG_RESOURCE_PATH = "Configurations/helperConfig";

        /// <summary>
        /// Only read, in LoadConfig, to seed the shown list at startup. Save and load go through
        /// DataBasePrefs under LOCAL_HELPER_PROGRESS instead.
        /// </summary>
        private const string CONFIG_PROGRESS_FILE_NAME = "/helperProgress.xml";

        /// <summary>
        /// Used both to request the additive load and to filter sceneLoaded callbacks, so the two
        /// must name the same scene.
        /// </summary>
        private const string HELPER_SCENE_NAME = "HelperInterface";
        /// <summary>
        /// Passed to every condition built with an explicit scene argument in SetConditions.
        /// </summary>
        private const string GAME_SCENE_NAME = "GameScene";

        /// <summary>
        /// PlayerPrefs key for the on/off switch, stored as 1 for on and 0 for off.
        /// </summary>
        private const string HELPER_STATE = "helper_state";
        /// <summary>
        /// DataBasePrefs key whose value is the XML form of the shown-message list.
        /// </summary>
        private const string LOCAL_HELPER_PROGRESS = "helperLocalProgress";

        /// <summary>
        /// List order is priority. Update returns after the first condition it fires, so an earlier
        /// entry wins when several hold in the same frame.
        /// </summary>
        private List<AbstractHelperCondition> _conditions;
        private List<AbstractHelperAction> _actions;
        private List<HelperMessageData> _messageData;

        /// <summary>
        /// Every id here counts as shown. IsShowed, IsTutorialComplete and the count shortcut in
        /// Update all read this one list, and save and load replace it wholesale.
        /// </summary>
        private List<HelperMessageType> _showedMessages = new List<HelperMessageType>();
        private HelperUIController _uiController;

        /// <summary>
        /// Fields rather than locals. The predicate passed to Find reads _tempCondition as it is at
        /// the moment Find runs.
        /// </summary>
        private AbstractHelperCondition _tempCondition;
        private AbstractHelperAction _tempAction;

        /// <summary>
        /// Raised from Update right after an action has run and its id, plus any linked ids, have
        /// been recorded.
        /// </summary>
        public event Action<HelperMessageType> OnCompleteCondition;
        /// <summary>
        /// Raised only when an action calls the RaiseOnCompleteAction delegate it was given in
        /// SetActions.
        /// </summary>
        public event Action<HelperMessageType> OnCompleteAction;

        public HelperEventListener EventListener { get; private set; }

        /// <summary>
        /// The default of 1 means a player with no stored key has the helper enabled.
        /// </summary>
        public bool IsHelperEnabled
        {
            get => PlayerPrefs.GetInt(HELPER_STATE, 1) == 1;

            // Writes through to PlayerPrefs immediately, so the value lasts across sessions
            // without a save.
            private set => PlayerPrefs.SetInt(HELPER_STATE, value ? 1 : 0);
        }

        /// <summary>
        /// Reads the cached field, not the UIController property, so it reports false until
        /// something has looked the UI up.
        /// </summary>
        public bool IsShowing
        {
            get
            {
                if (_uiController == null)
                    return false;

                return _uiController.IsShowing;
            }
        }

        /// <summary>
        /// Editor-only context-menu command that forgets all shown messages in memory. Stored
        /// progress stays until the next save.
        /// </summary>
        [ContextMenu("Clear_ShowedMessages")]
        private void ClearShowedMessages()
        {
            _showedMessages = new List<HelperMessageType>();
        }

        /// <summary>
        /// Lazy lookup. Unity's overloaded null check also treats a destroyed object as missing, so
        /// a fresh FindObjectOfType runs if the UI was unloaded.
        /// </summary>
        public HelperUIController UIController
        {
            get
            {
                if (!_uiController)
                {
                    _uiController = FindObjectOfType<HelperUIController>();
                }

                return _uiController;
            }
        }

        /// <summary>
        /// base.Awake has to run first so the singleton is registered before anything here depends
        /// on it.
        /// </summary>
        public override void Awake()
        {
            base.Awake();

            // Uses the field, so a message is hidden only if the UI was already cached.
            // OnSceneLoadedHandler hides it again once the helper scene arrives.
            if (_uiController)
            {
                _uiController.HideMessage();
            }

            EventListener = GetComponent<HelperEventListener>();

            // Configuration and stored progress come first. The action and condition lists then
            // make Update active, and the UI scene is requested last.
            LoadConfig();
            SetActions();
            SetConditions();

            LoadHelperScene();
        }

        private void OnEnable()
        {
            // Subscriptions are paired with OnDisable, so a disabled controller neither restores
            // nor writes progress.
            SaveController.OnLoad += OnLoadHandler;
            SaveController.OnSave += OnSaveHandler;
        }

        private void OnDisable()
        {
            SaveController.OnLoad -= OnLoadHandler;
            SaveController.OnSave -= OnSaveHandler;
        }

        /// <summary>
        /// The slot id is ignored, and the shown list is replaced rather than merged. A missing key
        /// or an empty value yields an empty list. A value that does not parse falls back to an
        /// empty list through the null-coalescing operator.
        /// </summary>
        private void OnLoadHandler(int id)
        {
            if (!DataBasePrefs.HasKey(LOCAL_HELPER_PROGRESS))
            {
                _showedMessages = new List<HelperMessageType>();
            }

            var newHelperText = DataBasePrefs.GetKey<string>(LOCAL_HELPER_PROGRESS);
            if (string.IsNullOrEmpty(newHelperText))
            {
                _showedMessages = new List<HelperMessageType>();
            }
            else
            {
                Debug.Log("[HelperController] Loaded -> " + newHelperText);

                _showedMessages = XmlSerial.SafeParceXML<List<HelperMessageType>>(newHelperText)
                    ?? new List<HelperMessageType>();
            }

            // Any loaded save therefore ends with all three tutorial phases marked shown, so
            // loading a game never replays the tutorial.
            if (!IsTutorialComplete())
            {
                CompleteTutorial();
            }
        }

        /// <summary>
        /// The slot id is ignored, and the whole list is serialized on every save.
        /// </summary>
        private void OnSaveHandler(int id)
        {
            // Null is skipped rather than written as stored progress.
            if (_showedMessages == null)
                return;

            var newHelperText = XmlSerial.GetXML(_showedMessages);

            // Only the DataBasePrefs key is written here. The helperProgress.xml file read in
            // LoadConfig is not updated.
            DataBasePrefs.WriteKey(LOCAL_HELPER_PROGRESS, newHelperText);
        }

        /// <summary>
        /// Shows at most one new message per frame, and only while no message is visible.
        /// </summary>
        private void Update()
        {
            // While the tutorial is still incomplete, conditions are checked even with the helper
            // switched off.
            if (IsTutorialComplete() && !IsHelperEnabled)
                return;

            if (IsShowing)
                return;

            // The property performs the lazy lookup. Until the helper scene has loaded, no message
            // can be shown.
            if (!UIController) return;

            // The lists are null until Awake has built them.
            if (_conditions == null || _actions == null)
                return;

            // A count comparison, not a check of which ids are present. Ids added by
            // CheckLinkedMessages or CompleteTutorial count too, so the shortcut can trigger even
            // if some conditions remain unshown.
            if (_showedMessages.Count == _conditions.Count)
            {
                return;
            }

            for (int i = 0; i < _conditions.Count; i++)
            {
                _tempCondition = _conditions[i];

                if (IsShowed(_tempCondition.HelperMessageId))
                    continue;

                if (_tempCondition.IsAvailable())
                {
                    // Matched by message id. If no action has that id, nothing is recorded, the
                    // scan moves on, and this condition is tested again next frame.
                    _tempAction = _actions.Find(act => act.HelperMessageId == _tempCondition.HelperMessageId);

                    if (_tempAction != null)
                    {
                        _tempAction.Execute();

                        // The id is recorded before the linked lookup and before the event, so
                        // handlers of OnCompleteCondition already see it as shown.
                        _showedMessages.Add(_tempCondition.HelperMessageId);

                        CheckLinkedMessages(_tempCondition.HelperMessageId);

                        RaiseOnCompleteCondition(_tempCondition.HelperMessageId);

                        // Stopping here enforces one message per frame and lets IsShowing block
                        // the rest until the UI closes.
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Lets the event listener update after Update has read this frame's state.
        /// </summary>
        private void LateUpdate()
        {
            if (EventListener != null)
            {
                EventListener.UpdateLoop();
            }
        }

        /// <summary>
        /// A linear scan of the shown list. For example, with ids [TutorialPhase1, RunButton],
        /// IsShowed(RunButton) returns true at index 1.
        /// </summary>
        public bool IsShowed(HelperMessageType messageType)
        {
            for (int i = 0; i < _showedMessages.Count; i++)
            {
                if (_showedMessages[i] == messageType)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Also calls EventListener.Clean, so events gathered while the helper was in its old state
        /// are discarded.
        /// </summary>
        public void SetHelperState(bool isEnabled)
        {
            IsHelperEnabled = isEnabled;
            EventListener.Clean();
        }

        /// <summary>
        /// Clears every shown id, not only the tutorial ones. Update then starts again from the
        /// first condition in priority order.
        /// </summary>
        public void CleanTutorial()
        {
            _showedMessages = new List<HelperMessageType>();
            EventListener.Clean();
        }

        /// <summary>
        /// All three phases must be present. With only Phase1 and Phase2 recorded, it returns
        /// false.
        /// </summary>
        public bool IsTutorialComplete()
        {
            return IsShowed(HelperMessageType.TutorialPhase1) &&
                IsShowed(HelperMessageType.TutorialPhase2) &&
                IsShowed(HelperMessageType.TutorialPhase3);
        }

        /// <summary>
        /// Appends without consulting IsShowed, so a phase that is already present gets a second
        /// entry. This also raises the count used by the shortcut in Update.
        /// </summary>
        [ContextMenu("CompleteTutorial")]
        public void CompleteTutorial()
        {
            _showedMessages.Add(HelperMessageType.TutorialPhase1);
            _showedMessages.Add(HelperMessageType.TutorialPhase2);
            _showedMessages.Add(HelperMessageType.TutorialPhase3);
        }

        /// <summary>
        /// Ids that HelperLinkedMessages ties to the shown message are marked shown too, so their
        /// own conditions are skipped later. Ids already present are not added again.
        /// </summary>
        private void CheckLinkedMessages(HelperMessageType message)
        {
            List<HelperMessageType> linkedMessages = HelperLinkedMessages.GetLinkedMessages(message);

            if (linkedMessages != null)
            {
                foreach (HelperMessageType messageType in linkedMessages)
                {
                    if (!IsShowed(messageType))
                    {
                        _showedMessages.Add(messageType);
                    }
                }
            }
        }

        /// <summary>
        /// The callback is subscribed before the load is requested, so it also catches a load that
        /// completes during the call. If SceneLoader is absent, the callback stays subscribed.
        /// </summary>
        [ContextMenu("Load scene")]
        private void LoadHelperScene()
        {
            SceneManager.sceneLoaded += OnSceneLoadedHandler;

            if (SceneLoader.Instance)
            {
                SceneLoader.Instance.LoadScene(HELPER_SCENE_NAME, LoadSceneMode.Additive);
            }
            else
            {
                Debug.LogWarning("[HelperController] -> !SceneLoader.Instance");
            }
        }

        /// <summary>
        /// Ignores other scenes and unsubscribes only after the helper scene arrives. The
        /// UIController property then finds the new UI and hides any message.
        /// </summary>
        private void OnSceneLoadedHandler(Scene scene, LoadSceneMode mode)
        {
            if (scene.name != HELPER_SCENE_NAME)
                return;

            Debug.Log("[HelperController] -> SCENE LOADED");

            SceneManager.sceneLoaded -= OnSceneLoadedHandler;

            UIController.HideMessage();
        }

        /// <summary>
        /// Sources are tried in order: persistentDataPath, then streamingAssetsPath, then
        /// Resources, and each later one only while the result is still null. If all of them fail,
        /// the result is an empty list, so GetConfiguration can call Find safely.
        /// </summary>
        private void LoadConfig()
        {
            var filePath = Application.persistentDataPath + CONFIG_FILE_NAME;

            if (File.Exists(filePath))
            {
                _messageData = XmlSerial.ReadXml<List<HelperMessageData>>(filePath);
            }

            if (_messageData == null)
            {
                filePath = Application.streamingAssetsPath + CONFIG_FILE_NAME;

                if (File.Exists(filePath))
                {
                    _messageData = XmlSerial.ReadXml<List<HelperMessageData>>(filePath);
                }
            }

            if (_messageData == null)
            {
                //TRY RESOURCES
                TextAsset textXml = Resources.Load<TextAsset>(CONFIG_RESOURCE_PATH);

                if (textXml != null)
                {
                    _messageData = XmlSerial.SafeParceXML<List<HelperMessageData>>(textXml.text);
                }
            }

            if (_messageData == null)
            {
                _messageData = new List<HelperMessageData>();
            }

            // Stored progress is read only from persistentDataPath. A missing file or a null read
            // keeps the current list.
            filePath = Application.persistentDataPath + CONFIG_PROGRESS_FILE_NAME;

            if (File.Exists(filePath))
            {
                _showedMessages = XmlSerial.ReadXml<List<HelperMessageType>>(filePath) ?? _showedMessages;
            }
        }

        /// <summary>
        /// Returns the first entry with the requested id, or null after logging a warning. Callers
        /// must handle null.
        /// </summary>
        public HelperMessageData GetConfiguration(HelperMessageType messageType)
        {
            var configuration = _messageData.Find(data => data.HelperMessageId == messageType);

            if (configuration == null)
            {
                Debug.LogWarning("[HelperController] -> Config Notfound! " + messageType);
            }

            return configuration;
        }

        /// <summary>
        /// The null check keeps a raise with no subscribers from throwing.
        /// </summary>
        private void RaiseOnCompleteCondition(HelperMessageType messageType)
        {
            if (OnCompleteCondition != null)
                OnCompleteCondition(messageType);
        }

        private void RaiseOnCompleteAction(HelperMessageType messageType)
        {
            if (OnCompleteAction != null)
                OnCompleteAction(messageType);
        }

        /// <summary>
        /// Entries are tested in this order, so the three tutorial phases take precedence over
        /// every other hint. ConditionBasic receives a message id, the game scene name and one or
        /// more HelperEventType values.
        /// </summary>
        private void SetConditions()
        {
            _conditions = new List<AbstractHelperCondition>()
            {
                new ConditionTutorialPhase1(),
                new ConditionTutorialPhase2(),
                new ConditionTutorialPhase3(),

                new ConditionBasic(HelperMessageType.GoalOpenInventory, GAME_SCENE_NAME,
                new HelperEventType[] {HelperEventType.InterfaceHudOpen}),

                new ConditionBasic(HelperMessageType.TutorialPhase4, GAME_SCENE_NAME,
                new HelperEventType[] {HelperEventType.TutorialPhase4}),

                new ConditionBasic(HelperMessageType.TutorailEquipItem, GAME_SCENE_NAME,
                 new HelperEventType[] {HelperEventType.InterfaceInventoryOpen, HelperEventType.InventoryHasEquipableItem}),

                new ConditionPlayerHasItemToEquip(GAME_SCENE_NAME),

                new ConditionBasic(HelperMessageType.TutorialOpenCraft, GAME_SCENE_NAME,
                 new HelperEventType[] {HelperEventType.OpenGameMenu}),

                new ConditionBasic(HelperMessageType.CraftSelectItem, GAME_SCENE_NAME,
                new HelperEventType[] {HelperEventType.InterfaceCraftOpen}),

                new ConditionBasic(HelperMessageType.CraftStartCraft, GAME_SCENE_NAME,
                new HelperEventType[] {HelperEventType.CraftItemSelected, HelperEventType.InterfaceCraftOpen}),

                new ConditionBasic(HelperMessageType.CraftTakeCrafted, GAME_SCENE_NAME,
                 new HelperEventType[] {HelperEventType.CraftFinished, HelperEventType.InterfaceCraftOpen}),

                new ConditionBasic(HelperMessageType.TutorialAttack, GAME_SCENE_NAME,
                new HelperEventType[] {HelperEventType.EquipMeleeWeapon, HelperEventType.HasAttackTarget}),

                new ConditionBasic(HelperMessageType.StoreOpened, GAME_SCENE_NAME,
                new HelperEventType[] {HelperEventType.InterfaceStoreOpen}),

                new ConditionBasic(HelperMessageType.GoalOpenMap, GAME_SCENE_NAME,
                 new HelperEventType[] {HelperEventType.LevelUp5, HelperEventType.InterfaceHudOpen}),

                 new ConditionBasic(HelperMessageType.RunButton, GAME_SCENE_NAME,
                 new HelperEventType[] {HelperEventType.Run, HelperEventType.InterfaceHudOpen}),

                  new ConditionBasic(HelperMessageType.CrouchButton, GAME_SCENE_NAME,
                 new HelperEventType[] {HelperEventType.Crouch, HelperEventType.InterfaceHudOpen}),

                  new ConditionBasic(HelperMessageType.TutorialInteraction, GAME_SCENE_NAME,
                 new HelperEventType[] {HelperEventType.AbleToInteract}),

                  new ConditionBasic(HelperMessageType.PlayerLevelUp, GAME_SCENE_NAME,
                 new HelperEventType[] {HelperEventType.PlayerLevelUp}),

                  new ConditionPlayerUnderwater(GAME_SCENE_NAME),

                  new ConditionBasic(HelperMessageType.StatsLowFood, GAME_SCENE_NAME,
                 new HelperEventType[] {HelperEventType.StatsLowFood, HelperEventType.InterfaceHudOpen}),

                  new ConditionBasic(HelperMessageType.StatsLowWarm, GAME_SCENE_NAME,
                 new HelperEventType[] {HelperEventType.StatsLowWarm, HelperEventType.InterfaceHudOpen}),

                  new ConditionBasic(HelperMessageType.StatsLowWater, GAME_SCENE_NAME,
                 new HelperEventType[] {HelperEventType.StatsLowWater, HelperEventType.InterfaceHudOpen}),

                  new ConditionBasic(HelperMessageType.WorkbenchEatPlaced, GAME_SCENE_NAME,
                 new HelperEventType[] {HelperEventType.WorkbenchEatPlaced}),

                  new ConditionBasic(HelperMessageType.WorkbenchSmithyPlaced, GAME_SCENE_NAME,
                  new HelperEventType[] {HelperEventType.WorkbenchSmithyPlaced}),

                  new ConditionBasic(HelperMessageType.WorkbenchStonePlaced, GAME_SCENE_NAME,
                   new HelperEventType[] {HelperEventType.WorkbenchStonePlaced}),

                  new ConditionBasic(HelperMessageType.WorkbenchWoodPlaced, GAME_SCENE_NAME,
                 new HelperEventType[] {HelperEventType.WorkbenchWoodPlaced}),

                  new ConditionBasic(HelperMessageType.DetectResource, GAME_SCENE_NAME,
                 new HelperEventType[] {HelperEventType.InteractionHasTarget }),

                  new ConditionNoInterface(HelperMessageType.EquipBow, GAME_SCENE_NAME,
                 HelperEventType.WeaponBowEquiped, true
                 ),

                 new ConditionNoInterface(HelperMessageType.EquipFishingRod, GAME_SCENE_NAME,
                 HelperEventType.WeaponFishingRodEquiped, true
                 ),

                 new ConditionNoInterface(HelperMessageType.EquipBucket, GAME_SCENE_NAME,
                 HelperEventType.WeaponBucketEquiped, true
                 ),

                 new ConditionBasic(HelperMessageType.FishingTap, GAME_SCENE_NAME,
                 new HelperEventType[] {HelperEventType.FishingTap}),

                   new ConditionBasic(HelperMessageType.FishingSwipe, GAME_SCENE_NAME,
                 new HelperEventType[] {HelperEventType.FishingSwipe})
            };
        }

        /// <summary>
        /// Update picks actions by id with Find, so order here matters only when two actions share
        /// an id, and then the first one wins. Every action receives RaiseOnCompleteAction so it
        /// can report its own completion.
        /// </summary>
        private void SetActions()
        {
            _actions = new List<AbstractHelperAction>()
            {
                new ActionTutorialPhase1(RaiseOnCompleteAction),
                new ActionTutorialPhase2(RaiseOnCompleteAction),
                new ActionTutorialPhase3(RaiseOnCompleteAction),

                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.TutorialOpenCraft, false),

                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.TutorailEquipItem),

                new ActionPlayerHasItemToEquip(RaiseOnCompleteAction, HelperMessageType.HasItemToEquip),

                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.GoalOpenInventory, false),

                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.TutorialPhase4, false),

                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.RunButton),

                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.CrouchButton),

                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.StoreOpened),

                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.CraftSelectItem),

                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.InventoryOpened),

                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.OpenHud),

                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.GoalOpenMap),

                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.BedPicked),

                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.RoofPicked),

                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.WallPicked),

                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.PlayerLevelUp),

                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.PlayerUnderwater),

                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.StatsLowFood),

                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.StatsLowWarm),

                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.StatsLowWater),

                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.InventoryOpenEat),

                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.InventoryOpenWeapons),

                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.InventoryOpenConstructions),

                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.WorkbenchEatPlaced),

                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.WorkbenchSmithyPlaced),

                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.WorkbenchStonePlaced),

                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.WorkbenchWoodPlaced),

                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.DetectResource),

                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.EquipBow),

                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.EquipFishingRod),

                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.EquipBucket),

                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.TutorialAttack),

                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.CraftStartCraft),
                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.CraftTakeCrafted),
            };
        }
    }
}
