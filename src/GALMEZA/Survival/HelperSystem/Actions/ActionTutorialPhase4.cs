/*
 * Runs the TutorialPhase4 message on the same flow as phase 3. The callback is subscribed and the
 * message shown, then the flag is polled each frame. Completion is raised and the message hidden
 * once the first OnUseInput arrives. The static flag belongs to this class alone, so phase 3's
 * flag does not affect it.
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
    /// <summary>
    /// Same use-input wait as phase 3, for the TutorialPhase4 message; Execute resets its static
    /// flag before waiting.
    /// </summary>
    public class ActionTutorialPhase4 : AbstractHelperAction
    {
        private const int DEFAULT_CANVAS_ORDER = 10;

        public static bool _isUseClicked;

        public ActionTutorialPhase4(System.Action<HelperMessageType> callback)
        {
            OnCompleteAction = callback;
            _messageType = HelperMessageType.TutorialPhase4;
        }

        public override void Execute()
        {
            _isUseClicked = false;
            HelperController.Instance.UIController.SetCanvasOrder(DEFAULT_CANVAS_ORDER);

            HelperController.Instance.StartCoroutine(WaitCoroutine());
        }
        
        private IEnumerator WaitCoroutine()
        {
            // The subscription happens in the first synchronous step of the coroutine, before the
            // message appears.
            SmartUseController.OnUseInput += OnUseInputInputCallback;
            
            HelperMessageData data = GetData();
            HelperController.Instance.UIController.ShowMessage(data, activateOptionalBlock: false);

            yield return new WaitUntil(() => _isUseClicked);

            RaiseOnCompleteAction();
            HelperController.Instance.UIController.HideMessage();
        }
        
        private void OnUseInputInputCallback(bool state)
        {
            // It unsubscribes before setting the flag, so later use events do not reach this
            // action again.
            SmartUseController.OnUseInput -= OnUseInputInputCallback;
            _isUseClicked = true;
        }
    }
}
