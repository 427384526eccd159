/*
 * Base for helper-system actions. Subclasses set OnCompleteAction and _messageType, implement
 * Execute and fetch their message configuration through GetData. They report completion with
 * RaiseOnCompleteAction, which passes the message type to the callback.
 */
using System;
using System.Collections.Generic;
using GALMEZA.Portable.Singletons;
using GALMEZA.Survival.HelperSystem.Data;

namespace GALMEZA.Survival.HelperSystem
{
    public abstract class AbstractHelperAction : IHelperUnit
    {
        protected Action< HelperMessageType> OnCompleteAction;
        protected HelperMessageType _messageType;

        List< int> _showedEvents = new List< int>();

        public HelperMessageType HelperMessageId => _messageType;

        public abstract void Execute();

        protected HelperMessageData GetData()
        {
            return AutoSingletonMonoBehaviour< HelperController>.Instance.GetConfiguration(HelperMessageId);
        }

        protected void RaiseOnCompleteAction()
        {
            if(OnCompleteAction != null)
                OnCompleteAction(HelperMessageId);
        }

        /// <summary>
        /// IDs are remembered per action instance, so a repeated ID returns at once and a new
        /// instance starts with an empty list.
        /// </summary>
        protected void SendOneTimeAnalyticEvent(int internalID, string category, string action, string label)
        {
            if( _showedEvents.Contains(internalID))
                return;

            _showedEvents.Add(internalID);
        }
    }
}
