/*
 * Presents helper messages. ShowMessage picks the view registered for the message's position type
 * and starts its text. It then places either a highlight with a hand gesture or a solid
 * background, and notifies listeners through the static OnViewStateChanged. HideMessage turns off
 * every view, both backgrounds and the gesture root, resumes a stopped time scale, and notifies
 * again. Other helper classes use its properties to reach the overlay parent, highlight and
 * gesture root.
 */
using System;
using System.Collections.Generic;
using GALMEZA.Portable.UI;
using GALMEZA.Survival.HelperSystem;
using GALMEZA.Survival.HelperSystem.Data;
using GALMEZA.Survival.HelperSystem.Utils;
using GALMEZA.Survival.UI.Gestures;
using UnityEngine;
using UnityEngine.EventSystems;

namespace GALMEZA.Survival.UI.Helper
{
    public class HelperUIController : UIController
    {
        [SerializeField]
        private List<ViewContainer> _views;

        /// <summary>
        /// Raised with the current view's active state and object. HelperUIBinder restores moved UI
        /// when it receives false.
        /// </summary>
        public static event Action<bool, GameObject> OnViewStateChanged;

        private HelperUIView _currentView;

        [SerializeField]
        private RectTransform _highlight_bg;

        [SerializeField]
        private GameObject _solid_bg;

        [SerializeField]
        private Canvas _canvas;

        [SerializeField]
        private GameObject _gestureRoot;

        [SerializeField]
        private GestureManager _gestureManager;

        public GameObject Panel;

        public GameObject PanelHand;

        public Transform GestureRoot
        {
            get { return _gestureRoot.transform; }
        }

        [SerializeField]
        private Transform _parentForExternalUI;
        public Transform ParentForExternalUI => _parentForExternalUI;

        /// <summary>
        /// True when any registered view is active in the hierarchy.
        /// </summary>
        public bool IsShowing => _views.Find(v => v.View.gameObject.activeInHierarchy) != null;

        public RectTransform HighlightBG => _highlight_bg;

        public override void SetActive(bool state)
        {
            // Hiding first means listeners get the close event before the panels go inactive.
            if (!state)
            {
                HideMessage();
            }

            Panel.SetActive(state);
            PanelHand.SetActive(state);
        }

        public void ShowMessage(HelperMessageData data, bool activateOptionalBlock = true)
        {
            if(data == null)
                return;

            // Uses the first view whose PositionType matches. If none matches, it logs and leaves
            // the current state untouched.
            var v = _views.Find(_v => _v.PositionType == data.PositionID);
            if (v == null)
            {
                Debug.Log("<color=red>HELPER::can't find view!</color>");
                return;
            }

            _currentView = v.View;
            _currentView.gameObject.SetActive(true);
            _currentView.SetHelperBlock(activateOptionalBlock);
            _currentView.SetData(data);
            SetHighlight(data);
            SetGesture(data);
            // Raised after the view was activated, so listeners receive true.
            RaiseOnViewStateChanged();
        }

        public void HideMessage()
        {
            foreach (var v in _views)
            {
                v.View.gameObject.SetActive(false);
            }

            // Time is resumed at scale 1 only when the scale is zero or below; a positive scale is
            // left as it is.
            if (Time.timeScale <= 0)
            {
                TimeManager.SetTimeScale(1f, 0);
            }
            _highlight_bg.gameObject.SetActive(false);
            _solid_bg.SetActive(false);
            _gestureRoot.SetActive(false);
            RaiseOnViewStateChanged();
        }

        private void SetHighlight(HelperMessageData data)
        {
            _highlight_bg.gameObject.SetActive(data.IsHighlightActive);
            _solid_bg.SetActive(!data.IsHighlightActive);

            if (!data.IsHighlightActive) { return; }

            // A negative Y offset counts down from the top, so -0.2 becomes anchor Y 0.8. X is
            // used as given.
            SetHighlightPosition(new Vector2(data.HighlightOffset.x, data.HighlightOffset.y < 0 ? 1 + data.HighlightOffset.y : data.HighlightOffset.y));
            _highlight_bg.localScale = data.HighlightScale;
        }

        private void SetGesture(HelperMessageData data)
        {
            // A highlight without its own gesture falls back to Tap. This writes into the passed
            // data object, so the change stays in it.
            if (data.IsHighlightActive && !data.IsGestureActive)
            {
                data.Gesture = GestureManager.GestureType.Tap;
            }

            _gestureRoot.SetActive(data.IsHighlightActive);
            // The root sits at the highlight's local position. The manager is then mirrored using
            // GetSide of the root's world position and shifted by GestureOffset inside the root.
            _gestureRoot.transform.localPosition = _highlight_bg.localPosition;
            _gestureManager.StartGesture(data.Gesture);
            _gestureManager.transform.localScale = new Vector3(HelperUtils.GetSide(_gestureRoot.transform.position), _gestureManager.transform.localScale.y, _gestureManager.transform.localScale.z);
            _gestureManager.transform.localPosition = Vector2.zero + data.GestureOffset;
        }

        /// <summary>
        /// Pins both anchors to one point, as fractions of the parent's size, and zeroes
        /// anchoredPosition so the pivot sits exactly there. For example, (0.5, 0.5) centres the
        /// highlight.
        /// </summary>
        public void SetHighlightPosition(Vector2 offset)
        {
            _highlight_bg.anchorMax = offset;
            _highlight_bg.anchorMin = offset;
            _highlight_bg.anchoredPosition = Vector2.zero;
        }

        public void SetCanvasOrder(int order)
        {
            _canvas.sortingOrder = order;
        }

        private void RaiseOnViewStateChanged()
        {
            // Nothing is raised before any view has been shown, since _currentView is still null.
            if (OnViewStateChanged != null && _currentView != null)
            {
                OnViewStateChanged(_currentView.gameObject.activeSelf, _currentView.gameObject);
            }
        }

        [ContextMenu("get offset")]
        private void GetHighLightOffsetInPercent()
        {
            var scaler = _canvas.GetComponent<UnityEngine.UI.CanvasScaler>();
            var p = (_highlight_bg.anchoredPosition.x / scaler.referenceResolution.x);
            var o = new Vector2(_highlight_bg.anchoredPosition.x / scaler.referenceResolution.x, _highlight_bg.anchoredPosition.y / scaler.referenceResolution.y);
            var s = new Vector2(_highlight_bg.localScale.x, _highlight_bg.localScale.y);
            Debug.LogFormat("offset X:{0},Y:{1}\nscale:{2}", o.x, o.y, s);
        }
    }

    /// <summary>
    /// Pairs a position type with the view used for messages of that type.
    /// </summary>
    [System.Serializable]
    public sealed class ViewContainer
    {
        public HelperUIPositionType PositionType;
        public HelperUIView View;
    }
}
