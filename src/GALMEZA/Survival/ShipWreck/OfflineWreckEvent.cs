/*
 * Sets up the offline wreck timer, passing 60*24 as the second argument when it creates a new
 * TimeEvent. Notify reaches Initialization only on that creation path; an existing TimeEvent is
 * reset with the parameterless call.
 */
using UnityEngine;

namespace GALMEZA.Survival.ShipWreck
{
    public class OfflineWreckEvent : GameTimeEvent
    {
        public override string EVENT_KEY => "OFFLINE_DELAYED_WRECK";

        public bool Notify;

        public override  void Initialize()
        {
            if (TimeEvent != null)
            {
                TimeEvent.Dispose();
                TimeEvent.Delete();
                TimeEvent.Initialization();
            }
            else
            {
                TimeEvent = new TimeEvent( EVENT_KEY, 60*24, WreckManager.WRECK_MINUTES_LENGTH);
                TimeEvent.Initialization(Notify);
            }
        }
    }
}
