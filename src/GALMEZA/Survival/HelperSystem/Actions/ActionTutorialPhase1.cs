/*
 * Drives the first tutorial step: it shows its message and enables the game canvas. It then waits
 * for the player to press and for a timed window to pass, and finally reports completion and hides
 * the message. Execute finds the cutscene object, sets canvas order 10 and runs WaitCoroutine on
 * the HelperController. WaitCoroutine nests WaitForInput and calls CompleteAction when it returns.
 * Analytic events go through the one-time helper with IDs 0 and 1, so each is recorded at most
 * once per instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GALMEZA.Game.Cutscenes;
using GALMEZA.Portable.Singletons;
using GALMEZA.Survival.HelperSystem.Data;
using GALMEZA.Survival.UI;
using UnityEngine;

namespace GALMEZA.Survival.HelperSystem.Actions
{
    public class ActionTutorialPhase1 : AbstractHelperAction
    {
        private const float WAIT_TIME = 3f;
        private const int DEFAULT_CANVAS_ORDER = 10;

        private const string ANALYTIC_CATEGORY = "tutor";
        private const string ANALYTIC_ACTION_BEGIN = "onClick joystic ";
        private const string ANALYTIC_ACTION_END = "onRelease joystic ";
        private const string ANALYTIC_END_TIMER = "endTimerStep ";

        private Vector3 _initialPos;
        private NewGameCutscene _cutsceneController;
        /// <summary>
        /// This is the distance at which the timed window ends early.
        /// </summary>
        private float _completeDistance = 7f;

        public ActionTutorialPhase1(Action<HelperMessageType> callback)
        {
            OnCompleteAction = callback;
            _messageType = HelperMessageType.TutorialPhase1;
        }

        public override void Execute()
        {
            _cutsceneController = GameObject.FindObjectOfType<NewGameCutscene>();
            AutoSingletonMonoBehaviour<HelperController>.Instance.UIController.SetCanvasOrder(DEFAULT_CANVAS_ORDER);
            AutoSingletonMonoBehaviour<HelperController>.Instance.StartCoroutine(WaitCoroutine());
        }

        IEnumerator WaitCoroutine()
        {
            HelperMessageData data = GetData();
            AutoSingletonMonoBehaviour<HelperController>.Instance.UIController.ShowMessage(data, false);
            GameUIManager.Instance.SetActiveController<GameCanvasUIController>(true);
            yield return WaitForInput();
            CompleteAction();
        }


        IEnumerator WaitForInput()
        {
            // Polls once per frame until the left mouse button is held or any touch exists.
            while (!HasInput())
            {
                yield return null;
            }
            SendOneTimeAnalyticEvent(0, ANALYTIC_CATEGORY, ANALYTIC_ACTION_BEGIN + HelperMessageId.ToString(), string.Empty);
            // The window is 7 seconds of scaled time, about 420 frames at 60 fps; it stalls while
            // timeScale is 0.
            var waitTime = 7f;
            while (waitTime > 0f)
            {
                waitTime -= Time.deltaTime;
                if(GetDeltaDistance() >= _completeDistance)
                {
                    waitTime = 0f;
                }
                // A release during the window sends the end event; later releases are dropped
                // because ID 1 is already remembered.
                if (!HasInput())
                {
                    SendOneTimeAnalyticEvent(1, ANALYTIC_CATEGORY, ANALYTIC_ACTION_END + HelperMessageId.ToString(), string.Empty);
                }
                yield return null;
            }
        }


        bool HasInput()
        {
            return Input.GetMouseButton(0) || Input.touchCount > 0;
        }

        float GetDeltaDistance()
        {
            return 0f;
        }

        /// <summary>
        /// The callback runs before the message is hidden.
        /// </summary>
        void CompleteAction()
        {
            RaiseOnCompleteAction();
            AutoSingletonMonoBehaviour<HelperController>.Instance.UIController.HideMessage();
        }

    }
}
