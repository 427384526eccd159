/*
 * Shows the TutorialPhase3 helper message and completes after SmartUseController raises OnUseInput
 * once. Execute resets the static flag, raises the canvas order and starts WaitCoroutine. That
 * coroutine subscribes the callback, shows the message and polls the flag each frame with
 * WaitUntil. The callback unsubscribes itself and sets the flag, so only the first use event
 * counts. The flag is static and shared by every instance of this class.
 */
using System.Collections;
using GALMEZA.Portable.Singletons;
using GALMEZA.Survival.DataBase.GameClasses;
using GALMEZA.Survival.HelperSystem;
using GALMEZA.Survival.HelperSystem.Data;
using GALMEZA.Survival.Inventory;
using GALMEZA.Survival.UI;
using GALMEZA.Survival.UI.Gestures;
using GALMEZA.Survival.UI.Helper;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

namespace GALMEZA.Survival.HelperSystem.Actions
{
    public class ActionTutorialPhase3 : AbstractHelperAction
    {
        private const float WAIT_TIME = 3f;
        private const int DEFAULT_CANVAS_ORDER = 10;

        public static bool _isUseClicked;

        public ActionTutorialPhase3(System.Action<HelperMessageType> callback)
        {
            OnCompleteAction = callback;
            _messageType = HelperMessageType.TutorialPhase3;
        }

        public override void Execute()
        {
            // The reset is needed because the static flag keeps its value from an earlier run,
            // which would let WaitUntil pass at once.
            _isUseClicked = false;
            HelperController.Instance.UIController.SetCanvasOrder(DEFAULT_CANVAS_ORDER);
            
            HelperController.Instance.StartCoroutine(WaitCoroutine());
            Debug.Log("[Helper] Execute - StartCoroutine(WaitCoroutine())");
        }

        private IEnumerator WaitCoroutine()
        {
            Debug.Log("[Helper] WaitCoroutine -");
            // StartCoroutine runs this body up to its first yield right away, so the subscription
            // is already in place when Execute returns.
            SmartUseController.OnUseInput += OnUseInputInputCallback;
            
            HelperMessageData data = GetData();
            HelperController.Instance.UIController.ShowMessage(data, activateOptionalBlock: false);
            
            yield return new WaitUntil(() => _isUseClicked);

            RaiseOnCompleteAction();
            HelperController.Instance.UIController.HideMessage();
        }
        
        /// <summary>
        /// The bool argument is ignored, so a use event with either value completes the phase.
        /// </summary>
        private void OnUseInputInputCallback(bool state)
        {
            Debug.Log("[Helper] OnUseCallback -");
            SmartUseController.OnUseInput -= OnUseInputInputCallback;
            _isUseClicked = true;
        }
    }
}
