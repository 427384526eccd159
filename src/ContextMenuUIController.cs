/*
 * Builds a one-button action menu for an inventory item and runs that item's use action. Each item
 * type maps to a use delegate and a button label. SetActive spawns a pooled button under _root,
 * parents the menu to the clicked slot and enables the listed behaviours. SpawnActionSlots instead
 * places the button in an external spawner. The static active record tracks which item's menu is
 * open. DisableAndClear despawns the buttons, forgets that record, unparents the menu and disables
 * the behaviours.
 */
using System;
using System.Collections.Generic;
using GALMEZA.Patterns;
using GALMEZA.Portable.Pool;
using GALMEZA.Portable.Singletons;
using GALMEZA.Portable.UI;
using GALMEZA.Portable.UI.Modules;
using GALMEZA.Survival;
using GALMEZA.Survival.DataBase;
using GALMEZA.Survival.DataBase.GameClasses;
using GALMEZA.Survival.Inventory;
using GALMEZA.Survival.Packs;
using GALMEZA.Survival.Shop;
using GALMEZA.Survival.UI;
using UnityEngine;
using UnityEngine.UI;

public class ContextMenuUIController : SingletonMono<ContextMenuUIController> {
    public static event Action<ItemRecord> OnEat;
    public static event Action<ItemRecord> OnCallEquip;
    public static event Action<ItemRecord> OnTakeSupply;
    public static event Action<ItemRecord> OnBuild;
    public static event Action<ItemRecord> OnThrow;
    [SerializeField]
    private GameObject _buttonPrefab;
    [SerializeField]
    private Transform _root;

    [SerializeField]
    private Behaviour[] _disableComponents;

    public Vector3 SpawnOffset = new Vector3(0, 75, 0);

    /// <summary>
    /// Types missing here have no action: CanUse returns false for them, and both menu paths clear
    /// instead of showing a button. Most delegates raise the static events for other systems to
    /// handle, and the Destroy entry does nothing.
    /// </summary>
    public Dictionary<ItemTypes, Action<ItemRecord>> ActionDictionary = new Dictionary<ItemTypes, Action<ItemRecord>>() {
        { ItemTypes.Destroy, id => { return; } },
        { ItemTypes.Armour, id => {
            OnCallEquip?.Invoke(id);
            Debug.Log("Use Armour " + id);
            return;
        } },
        { ItemTypes.Weapon, id => {
            OnCallEquip?.Invoke(id);
            Debug.Log("Use Weapon " + id);
            return;
        } },
        { ItemTypes.Consumable, id => {
            OnEat?.Invoke(id);
            Debug.Log("Use Consumable " + id);
            return;
        } },
        {
            ItemTypes.Constructions, id => {
            OnBuild?.Invoke(id);
            GameUIManager.Instance.SetActiveController<GameCanvasUIController>(true);
            Debug.Log("Use Constructions " + id);
            return;
        } },
        {
            ItemTypes.Supply, id => {
            OnTakeSupply?.Invoke(id);
            Debug.Log("Use Supply " + id);
            return;
        } },
        {
            ItemTypes.Chest, id => {
            SingletonMonoBehaviour<OpenPackManager>.Instance.Initialize(id);
            Debug.Log("Use Chest " + id);
            return;
        } },
        { ItemTypes.Crystals, id => {
            // A crystal record with no count left does nothing; otherwise one unit is discarded
            // before the shop is activated with a fixed balance.
            if (id.Count <= 0) {
                return;
            }
            ItemStorageManager.Discard(id, 1);
            ShopManager.Activate(new ShopBalance() { Chance = 1f, ItemCount = 300, ShopKey = "ADS_CRYSTAL" });
            Debug.Log("Use Crystels " + id);
            return;
        } }
    };

    /// <summary>
    /// Labels for the menu button; the menu code indexes this with any type found in
    /// ActionDictionary, so the two need the same keys.
    /// </summary>
    public Dictionary<ItemTypes, string> ActionNameDictionary = new Dictionary<ItemTypes, string>() {
        { ItemTypes.Destroy, "Die" },
        { ItemTypes.Armour, "Equip Armour"},
        { ItemTypes.Weapon, "Equip Weapon"},
        { ItemTypes.Consumable, "Eat / Drink"},
        { ItemTypes.Constructions, "Build"},
        { ItemTypes.Supply, "Take"},
        { ItemTypes.Chest, "Open"},
        { ItemTypes.Crystals, "Crash"},
    };

    /// <summary>
    /// Static, so it is shared by every instance; null means no menu is open.
    /// </summary>
    private static ItemRecord _activeInventoryRecord;
    public static ItemRecord ActiveInventoryRecord
    {
        get
        {
            return _activeInventoryRecord;
        }
        set
        {
            _activeInventoryRecord = value;
        }
    }

    public static event Action<ItemRecord> OnUseFinished;

    /// <summary>
    /// The menu starts hidden, with no buttons.
    /// </summary>
    public override void Awake() {
        DisableAndClear();
    }

    private void OnEnable() {
    }

    private void OnDisable() {
    }

    public void SetActive(SimpleUISlot slot) {
        if (slot == null) {
            DisableAndClear();
            return;
        }
        ItemRecord record = slot.OnClickData as ItemRecord;
        if (record == null) {
            DisableAndClear();
            Debug.LogError("Not Inventory Record;");
            return;
        }
        // Clicking an item whose Id matches the open one toggles the menu closed instead of
        // reopening it.
        if (_activeInventoryRecord != null && record.Id == _activeInventoryRecord.Id) {
            DisableAndClear();
            return;
        }
        _activeInventoryRecord = record;
        Debug.Log("ContextMenu SetActive " + record.Id);
        var type = record.Id.ToItemType();

        // Old buttons are despawned before one new button is spawned, so the menu holds at most
        // one.
        SmartPool.Instance.DespawnAll(_root);

        if (ActionDictionary.ContainsKey(type)) {
            GameObject buttonObject = SmartPool.Instance.Spawn(_buttonPrefab, _root, Vector3.one);
            SimpleUISlot slotUI = buttonObject.GetComponent<SimpleUISlot>();

            slotUI.Clear();
            slotUI.Init(ActionNameDictionary[type], null, default);

            // The count is checked when the button is pressed, not when it is shown; OnUseFinished
            // fires even when the count has dropped to zero and the action is skipped.
            slotUI.SetCallback((s, obj) => {
                ItemRecord data = obj as ItemRecord;
                if (data.Count > 0) {
                    ActionDictionary[type].Invoke(data);
                }
                OnUseFinished?.Invoke(data);
                DisableAndClear();
            }, record);
        } else {
            Debug.LogError(type + " Action Not Found!");
            DisableAndClear();
            return;
        }
        // Parenting to the clicked slot places the menu at SpawnOffset from the slot's origin, 75
        // units up by default.
        transform.SetParent(slot.transform);
        transform.localPosition = Vector3.zero + SpawnOffset;
        transform.localScale = Vector3.one;

        SetActiveBehaviours(true);
    }

    /// <summary>
    /// Selecting the same record instance a second time uses it at once and closes the list; the
    /// first selection only shows the button. Unlike SetActive, this compares references, not Ids.
    /// </summary>
    public void SpawnActionSlots(ItemRecord record, SpawnerUIModule spawner) {
        if (record == null) {
            spawner.Clear();
            _activeInventoryRecord = null;
            Debug.LogError("NULL Inventory Record;");
            return;
        }
        ItemTypes type = record.Id.ToItemType();
        if (_activeInventoryRecord == record) {
            Use(record, type);
            spawner.Clear();
            _activeInventoryRecord = null;
            return;
        }
        spawner.Clear();
        _activeInventoryRecord = record;
        spawner.Clear();
        CreateButton(record, type, spawner._root);
    }

    /// <summary>
    /// The button callback uses the captured record rather than the object passed back. It then
    /// clears the given root, which also resets the active record and disables the behaviours.
    /// </summary>
    public void CreateButton(ItemRecord record, ItemTypes type, Transform root) {
        if (ActionDictionary.ContainsKey(type)) {
            GameObject buttonObject = SingletonMonoBehaviour<SmartPool>.Instance.Spawn(_buttonPrefab, root, Vector3.one);
            SimpleUISlot slotUI = buttonObject.GetComponent<SimpleUISlot>();
            slotUI.Clear();
            slotUI.Init(ActionNameDictionary[type], null, default);
            slotUI.SetCallback((s, obj) => {
                Use(record, type);
                DisableAndClear(root);
            }, record);
        } else {
            DisableAndClear(root);
        }
    }

    /// <summary>
    /// Checks only that the type has an action; a record with zero count still returns true.
    /// </summary>
    public bool CanUse(ItemRecord record) {
        if (record == null) {
            return false;
        }
        ItemTypes type = record.Id.ToItemType();
        return ActionDictionary.ContainsKey(type);
    }

    /// <summary>
    /// Nothing runs and OnUseFinished is not raised for a null record, an empty count or an
    /// unmapped type.
    /// </summary>
    public void Use(ItemRecord record) {
        if (record == null) {
            return;
        }
        ItemTypes type = record.Id.ToItemType();
        if (record.Count <= 0 || !ActionDictionary.ContainsKey(type)) {
            return;
        }
        ActionDictionary[type].Invoke(record);
        OnUseFinished?.Invoke(record);
    }

    /// <summary>
    /// Same as Use(record), with the type supplied by the caller; the record must not be null.
    /// </summary>
    public void Use(ItemRecord record, ItemTypes type) {
        if (record.Count <= 0 || !ActionDictionary.ContainsKey(type)) {
            return;
        }
        ActionDictionary[type].Invoke(record);
        OnUseFinished?.Invoke(record);
    }

    private void SetActiveBehaviours(bool state) {
        foreach (var behaviour in _disableComponents) {
            behaviour.enabled = state;
        }
    }

    /// <summary>
    /// With no root given, the menu's own _root is emptied. The pool is tested for presence before
    /// despawning, and the record, parent and behaviours are reset either way.
    /// </summary>
    public void DisableAndClear(Transform root = null) {

        if (root == null) {
            root = _root;
        }
        if (SmartPool.Instance) {
            SmartPool.Instance.DespawnAll(root);
        }
        _activeInventoryRecord = null;
        transform.SetParent(null);
        SetActiveBehaviours(false);
    }
}
