/*
 * Shows a helper message and reports completion right away. Execute passes the configured message
 * data and the optional-block flag to the helper UI and puts its canvas at order 10. It then
 * invokes the callback, so completion fires when the message appears, not when it closes.
 */
using System;
using GALMEZA.Portable.Singletons;
using GALMEZA.Survival.HelperSystem.Data;

using UnityEngine;

using GALMEZA.Survival.UI;

namespace GALMEZA.Survival.HelperSystem.Actions
{
    public class ActionBasic : AbstractHelperAction
    {
        private const int DEFAULT_CANVAS_ORDER = 10;

        /// <summary>
        /// Defaults to true; the three-argument constructor overrides it after chaining to the
        /// two-argument one.
        /// </summary>
        private bool _activateOptionalBlock = true;

        public ActionBasic(Action< HelperMessageType> callback, HelperMessageType messageType)
        {
            OnCompleteAction = callback;
            _messageType = messageType;
        }

        public ActionBasic(Action< HelperMessageType> callback, HelperMessageType messageType, bool activateOptionalBlock) : this(callback, messageType)
        {
            _activateOptionalBlock = activateOptionalBlock;
        }


        public override void Execute()
        {
            // Without a HelperController instance nothing is shown and the callback never fires.
            if(AutoSingletonMonoBehaviour< HelperController>.Instance)
            {
                AutoSingletonMonoBehaviour< HelperController>.Instance.UIController.ShowMessage( GetData(), _activateOptionalBlock);
                AutoSingletonMonoBehaviour< HelperController>.Instance.UIController.SetCanvasOrder(DEFAULT_CANVAS_ORDER);

                RaiseOnCompleteAction();
            }
        }
    }
}
