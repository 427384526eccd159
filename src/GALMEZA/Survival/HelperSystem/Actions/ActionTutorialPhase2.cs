/*
 * Shows the TutorialPhase2 helper message and completes only after the player first presses the
 * screen and then drags far enough. Execute raises the helper canvas order and runs WaitCoroutine
 * on the HelperController instance. WaitCoroutine shows the message and yields to WaitForInput. It
 * then calls CompleteAction, which sends the end analytic event, raises the completion callback
 * and hides the message.
 */
using System.Collections;
using CnControls;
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
    public class ActionTutorialPhase2 : AbstractHelperAction
    {
        private const float WAIT_TIME = 3f;
        private const int DEFAULT_CANVAS_ORDER = 10;
        private const string ANALYTIC_CATEGORY = "tutor";
        private const string ANALYTIC_ACTION_BEGIN = "onClick touchPad ";
        private const string ANALYTIC_ACTION_END = "onRelease touchPad ";
        private const string ANALYTIC_END_TIMER = "endTimerStep ";

        public ActionTutorialPhase2(System.Action<HelperMessageType> callback)
        {
            OnCompleteAction = callback;
            _messageType = HelperMessageType.TutorialPhase2;
        }

        public override void Execute()
        {
            HelperController.Instance.UIController.SetCanvasOrder(DEFAULT_CANVAS_ORDER);

            HelperController.Instance.StartCoroutine(WaitCoroutine());
        }
        
        private IEnumerator WaitCoroutine()
        {
            HelperMessageData data = GetData();
            
            HelperController.Instance.UIController.ShowMessage(data, activateOptionalBlock: false);

            yield return WaitForInput();
            
            CompleteAction();
        }
        
        private IEnumerator WaitForInput()
        {
            while (!HasInput())
            {
                yield return null;
            }
            
            // This event is sent once, when the first press is seen and the drag phase begins.
            SendOneTimeAnalyticEvent(0, ANALYTIC_CATEGORY, ANALYTIC_ACTION_BEGIN+HelperMessageId, string.Empty);

            // The sum of absolute X and Y axis values times frame time must reach 10. A steady X
            // axis of 1 takes about 10 seconds; 2 on both axes takes 2.5 seconds. With no movement
            // the loop never ends, because there is no timeout.
            var total = 0f;
            while (total < 10f)
            {
                total += Mathf.Abs(CnInputManager.GetAxis("Screen Touch X")) * Time.deltaTime;
                total += Mathf.Abs(CnInputManager.GetAxis("Screen Touch Y")) * Time.deltaTime;

                yield return null;
            }
        }

        private bool HasInput()
        {
            // Either the left mouse button or any touch counts. It is checked only to start the
            // drag phase, so the press need not be held afterwards.
            return Input.GetMouseButton(0) || Input.touchCount > 0;
        }
        
        private void CompleteAction()
        {
            SendOneTimeAnalyticEvent(2, ANALYTIC_CATEGORY, ANALYTIC_END_TIMER+HelperMessageId, string.Empty);
            // The callback runs while the message is still on screen, because HideMessage is
            // called after it.
            RaiseOnCompleteAction();
            
            HelperController.Instance.UIController.HideMessage();
        }
    }
}
