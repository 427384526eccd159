/*
 * Lets UI events wired in the inspector feed the helper's event listener. Call removes and then
 * adds the configured event types. ReportEvent adds one type given as an enum, an integer or a
 * name. These paths check HasInstance first, so reporting never creates a helper controller.
 */
using GALMEZA.Portable.Singletons;
using GALMEZA.Survival.HelperSystem;
using UnityEngine;

namespace GALMEZA.Survival.UI.Helper
{
    public class HelperUIReporter : MonoBehaviour
    {
        public HelperEventType[] _unregisterEvents;
        public HelperEventType[] _registerEvents;

        public void Call()
        {
            //удаление события
            foreach (var _event in _unregisterEvents)
            {
                if (AutoSingletonMonoBehaviour<HelperController>.HasInstance)
                    AutoSingletonMonoBehaviour<HelperController>.Instance.EventListener.RemoveEvent(_event);
            }

            //регистрация события
            foreach (var _event in _registerEvents)
            {
                if (AutoSingletonMonoBehaviour<HelperController>.HasInstance)
                    AutoSingletonMonoBehaviour<HelperController>.Instance.EventListener.AddEvent(_event);
            }
        }

        public void ReportEvent(int eventID)
        {
            // The cast does not check the range, so an integer with no matching member is still
            // passed on.
            var type = (HelperEventType)eventID;
            ReportEvent(type);
        }
        
        public void ReportEvent(HelperEventType eventType)
        {
            if (AutoSingletonMonoBehaviour<HelperController>.HasInstance)
                AutoSingletonMonoBehaviour<HelperController>.Instance.EventListener.AddEvent(eventType);
        }

        public void ReportEvent(string eventName)
        {
            // Enum.Parse is case-sensitive and throws when the name matches no member.
            var type = (HelperEventType)System.Enum.Parse(typeof(HelperEventType), eventName);

            ReportEvent(type);
        }

        public void HideMessage(string eventName)
        {
            // Unlike the other methods, this reads Instance without checking HasInstance first.
            if (AutoSingletonMonoBehaviour<HelperController>.Instance.UIController)
            {
                AutoSingletonMonoBehaviour<HelperController>.Instance.UIController.HideMessage();
            }
        }
    }
}
