/*
 * Lifts real UI elements onto the helper overlay while a helper message about them is shown, then
 * puts them back. When the helper controller reports a completed condition, the binder takes the
 * matching BinderData, either stored or built on the spot from an inventory or recipe slot. It
 * records each object's parent, sibling index, scale and anchored position, then reparents the
 * objects and may add a pointer-up trigger that closes the message. Every frame it keeps the
 * highlight and hand over the first object. When the view closes, the recorded values are restored
 * and the added triggers are destroyed.
 */
using System;
using System.Collections.Generic;
using GALMEZA.Portable.Singletons;
using GALMEZA.Survival.DataBase.GameClasses;
using GALMEZA.Survival.HelperSystem;
using GALMEZA.Survival.HelperSystem.Utils;
using GALMEZA.Survival.Inventory;
using GALMEZA.Survival.Craft.UI;
using UnityEngine;
using UnityEngine.EventSystems;

namespace GALMEZA.Survival.UI.Helper
{
    public class HelperUIBinder : MonoBehaviour
    {
        /// <summary>
        /// Bindings set in the inspector. Dynamic ones built by CheckDynamic are appended here too
        /// and rebuilt the next time their message type completes.
        /// </summary>
        [SerializeField]
        private List<BinderData> _bindedData;

        /// <summary>
        /// The binding currently on the overlay. While it is non-null, Update keeps tracking it and
        /// a view close will restore it.
        /// </summary>
        private BinderData _activeData;

        private void OnEnable()
        {
            HelperController.Instance.OnCompleteCondition += OnConditionCompleteHelper;
            HelperUIController.OnViewStateChanged += OnHelperViewStateChangedHandler;
        }

        private void OnDisable()
        {
            // When the game scene unloads first, the helper is gone: reading Instance would make a new one.
            if (HelperController.HasInstance)
                HelperController.Instance.OnCompleteCondition -= OnConditionCompleteHelper;
            HelperUIController.OnViewStateChanged -= OnHelperViewStateChangedHandler;
        }

        private void Update()
        {
            if (_activeData != null)
            {
                // Repositioned every frame so the highlight and hand follow the object's current
                // world position.
                CorrectHole(_activeData);
            }
        }

        private void OnConditionCompleteHelper(HelperMessageType messageType)
        {
            var data = _bindedData.Find(d => d.MessageType == messageType);

            // Only dynamic bindings are discarded and looked up again. A stored non-dynamic
            // binding is reused with its fixed objects.
            if (data != null && data.IsDynamic)
            {
                _bindedData.Remove(data);
                data = null;
            }

            if(data == null)
            {
                data = CheckDynamic(messageType);
            }

            // With no binding and no lookup result, nothing is moved and _activeData keeps its
            // previous value.
            if(data == null)
            {
                return;
            }

            _activeData = data;
            // Caching must run before MoveObjectsToHelperCanvas, because it records the original
            // parent. Swapped, the cache would hold the helper canvas as the parent to restore.
            CacheDataValues(data);
            MoveObjectsToHelperCanvas(data);
            CreateTriggers(data);
            CorrectHole(data);
        }

        /// <summary>
        /// Finds objects to bind for message types that have no stored binding. It returns null for
        /// every other type and whenever nothing is found.
        /// </summary>
        public List<GameObject> GetObjects(HelperMessageType MessageType)
        {
            switch (MessageType)
            {
                case HelperMessageType.TutorailEquipItem:
                    var _inventoryController = GameUIManager.Instance.GetControllerRecursive<InventoryMenuUIController>()._InventoryUiController;
                    // Takes the inventory record the filter finds for an armour or weapon item. A
                    // record without a slot yields null; otherwise the list holds that slot's
                    // GameObject.
                    ItemRecord _itemRecord = AutoSingletonMonoBehaviour<ItemStorageManager>.Instance.inventoryStorage.FilteredRecord(x => GameConveter.ToItemType(x.Id) == ItemTypes.Armour 
                                                                        || GameConveter.ToItemType(x.Id) == ItemTypes.Weapon);
                    if (_itemRecord != null)
                    {
                        if (!_itemRecord.SlotId.HasValue)
                            return null;

                        return new List<GameObject>() { _inventoryController.GetSlot(_itemRecord.SlotId.Value).gameObject };
                    }

                    return null;
                case HelperMessageType.CraftSelectItem:
                    var _CraftingMenuUIController = GameUIManager.Instance.GetController<PlayerCanvasUIController>().GetController<CraftingMenuUIController>();
                    var _craftRecepiesUIController = _CraftingMenuUIController.GetController<CraftRecepiesUIController>();
                    // Picks the recipe slot whose click data is a CraftPivot producing "StoneAxe".
                    // The cast expects every slot's OnClickData to be a CraftPivot.
                    var recipeSlot = _craftRecepiesUIController._spawner.GetSlot(x =>
                    {
                        CraftPivot record = (CraftPivot)x.OnClickData;
                        return record.ResultId == GameConveter.ToId("StoneAxe");
                    });

                    if (recipeSlot == null)
                        return null;

                    Debug.Log("CRAFT SLOT POSITION " + recipeSlot.transform.position);
                    return new List<GameObject>() { recipeSlot.gameObject };
                default:
                    return null;
            }
        }

        /// <summary>
        /// Wraps found objects in a new dynamic binding that closes the message on click, and
        /// stores it in _bindedData. A null or empty list yields null and stores nothing.
        /// </summary>
        private BinderData CheckDynamic(HelperMessageType messageType)
        {
            var objects = GetObjects(messageType);

            if(objects != null && objects.Count > 0)
            {
                var cachedData = new BinderData(messageType, objects, true);
                _bindedData.Add(cachedData);
                return cachedData;
            }

            return null;
        }

        private void MoveObjectsToHelperCanvas(BinderData data)
        {
            var parent = HelperController.Instance.UIController.ParentForExternalUI;
            // Makes sure AddedComponents exists before CreateTriggers appends to it.
            if(data.AddedComponents == null)
            {
                data.AddedComponents = new List<Component>();
            }

            foreach (var go in data.Objects)
            {
                // SetParent without a second argument keeps each object's world position, so it
                // stays visually in place while drawn on the helper canvas.
                go.transform.SetParent(parent);
            }
        }

        private void CreateTriggers(BinderData data)
        {
            // Only bindings that can close the helper get a trigger. Each added EventTrigger is
            // recorded so MoveObjectsBackToParent can destroy it.
            if (data.CanCloseHelperWindow)
            {
                foreach (var go in data.Objects)
                {
                    var trigger = go.AddComponent<EventTrigger>();
                    trigger.triggers.Add(CreateUITrigger());
                    data.AddedComponents.Add(trigger);
                }
            }
        }

        /// <summary>
        /// Builds a pointer-up entry that hides the helper message. Hiding raises
        /// OnViewStateChanged with false, which leads back to MoveObjectsBackToParent through
        /// OnHelperViewStateChangedHandler.
        /// </summary>
        private EventTrigger.Entry CreateUITrigger()
        {
            EventTrigger.Entry entry = new EventTrigger.Entry();
            entry.eventID = EventTriggerType.PointerUp;

            entry.callback.AddListener((data) =>
            {
                EventTriggerCallback();
            });

            return entry;
        }

        /// <summary>
        /// Restores each object from its cache entry, keyed by instance ID. Every object must have
        /// been recorded by CacheDataValues first.
        /// </summary>
        private void MoveObjectsBackToParent(BinderData data)
        {
            foreach (var go in data.Objects)
            {
                var cached = data.CachedData[go.GetInstanceID()];
                var rectTransform = go.transform as RectTransform;
                rectTransform.SetParent(cached.ObjectParent);
                rectTransform.SetSiblingIndex(cached.SiblingID);
                rectTransform.localScale = cached.Scale;

                // Dynamic bindings keep their current anchored position; only non-dynamic ones get
                // the recorded one back.
                if (!data.IsDynamic)
                {
                    rectTransform.anchoredPosition = cached.AnchoredPosition;
                }

                foreach (var comp in data.AddedComponents)
                {
                    Destroy(comp);
                }
            }

            // Clearing this stops Update from moving the highlight.
            _activeData = null;
        }

        /// <summary>
        /// Records each object's layout before the move, keyed by instance ID. IDs already present
        /// are skipped, so a reused binding keeps the values recorded the first time.
        /// </summary>
        private void CacheDataValues(BinderData data)
        {
            if(data.CachedData == null)
            {
                data.CachedData = new Dictionary<int, BinderCache>();
            }

            foreach (var go in data.Objects)
            {
                if (data.CachedData.ContainsKey(go.GetInstanceID()))
                {
                    continue;
                }

                // The "as" cast gives null for a plain Transform, so bound objects need to be UI
                // elements with a RectTransform.
                var rectTransform = go.transform as RectTransform;
                var cached = new BinderCache(go.transform.parent, rectTransform.GetSiblingIndex(), rectTransform.localScale, rectTransform.anchoredPosition);
                data.CachedData.Add(go.GetInstanceID(), cached);
            }
        }

        private void EventTriggerCallback()
        {
            HelperController.Instance.UIController.HideMessage();
        }

        private void OnHelperViewStateChangedHandler(bool isActive, GameObject view)
        {
            // Only a close restores the objects; a view opening (isActive true) does nothing here.
            if (!isActive && _activeData != null)
            {
                MoveObjectsBackToParent(_activeData);
            }
        }

        /// <summary>
        /// Puts the highlight background and the gesture root on the first bound object's world
        /// position. It then sets the hand's X scale to what HelperUtils.GetSide returns for that
        /// position. Null or empty bindings are ignored.
        /// </summary>
        private void CorrectHole(BinderData data)
        {
            if (data == null)
            {
                return;
            }

            if (data.Objects.Count == 0)
            {
                return;
            }

            var go = data.Objects[0];
            var bg = HelperController.Instance.UIController.HighlightBG;
            bg.position = go.transform.position;

            var gestureRoot = HelperController.Instance.UIController.GestureRoot;
            gestureRoot.position = go.transform.position;

            var handMesh = gestureRoot.GetChild(0);
            if (handMesh != null)
            {
                handMesh.localScale = new Vector3(HelperUtils.GetSide(gestureRoot.position), handMesh.localScale.y, handMesh.localScale.z);
            }
        }
    }

    /// <summary>
    /// One binding: the message type it answers, the objects to lift, whether tapping them closes
    /// the message, the components added to them and their recorded layout.
    /// </summary>
    [System.Serializable]
    public sealed class BinderData
    {
        public bool IsDynamic;
        public bool CanCloseHelperWindow;
        public HelperMessageType MessageType;
        public List<GameObject> Objects;
        public List<Component> AddedComponents = new List<Component>();
        public Dictionary<int, BinderCache> CachedData;

        /// <summary>
        /// The constructor always marks the binding dynamic; only serialized instances can have
        /// IsDynamic false.
        /// </summary>
        public BinderData(HelperMessageType messageType, List<GameObject> objects, bool CloseOnClick)
        {
            MessageType = messageType;
            Objects = objects;
            CanCloseHelperWindow = CloseOnClick;
            IsDynamic = true;
        }
    }

    /// <summary>
    /// Unchanging snapshot of an object's layout taken before it was moved to the helper canvas.
    /// </summary>
    public sealed class BinderCache
    {
        public readonly Transform ObjectParent;
        public readonly int SiblingID;
        public readonly Vector3 Scale;
        public readonly Vector3 AnchoredPosition;

        public BinderCache(Transform parent, int siblingID, Vector3 scale, Vector3 anchoredPosition)
        {
            ObjectParent = parent;
            SiblingID = siblingID;
            Scale = scale;
            AnchoredPosition = anchoredPosition;
        }
    }
}
