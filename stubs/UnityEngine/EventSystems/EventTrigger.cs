// Stand-in for UnityEngine.EventSystems.EventTrigger: a list of (event type, callback) entries run by the host's input.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public enum EventTriggerType
    {
        PointerUp = 3,
        PointerClick = 4
    }

    public class EventTrigger : MonoBehaviour
    {
        [Serializable]
        public class TriggerEvent : UnityEvent<BaseEventData>
        {
        }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        private List<Entry> _triggers = new List<Entry>();

        public List<Entry> triggers
        {
            get { return _triggers; }
        }

        // Host side: runs the entries of one event type, as the event system would on that pointer event.
        public void Fire(EventTriggerType type, BaseEventData data)
        {
            foreach (var entry in _triggers.ToArray())
            {
                if (entry.eventID == type)
                {
                    entry.callback.Invoke(data);
                }
            }
        }
    }
}
