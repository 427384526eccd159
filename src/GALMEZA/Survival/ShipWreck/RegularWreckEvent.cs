/*
 * Sets up the in-game wreck timer. An existing, initialized TimeEvent is reset in place. Otherwise
 * a new one is made whose second argument depends on PlayerPrefs: 0 when no entry exists yet under
 * EVENT_KEY, and 90 when one does.
 */
using UnityEngine;


namespace GALMEZA.Survival.ShipWreck
{
    public class RegularWreckEvent : GameTimeEvent
    {
        public override string EVENT_KEY => "GAME_DELAYED_WRECK";

        public override  void Initialize()
        {
            // An existing TimeEvent that is not yet initialized is replaced rather than reset.
            if (TimeEvent != null && TimeEvent.IsInited == true)
            {
                TimeEvent.Dispose();
                TimeEvent.Delete();
                TimeEvent.Initialization();
            }
            else if(! PlayerPrefs.HasKey( EVENT_KEY))
            {
                TimeEvent = new TimeEvent( EVENT_KEY, 0, WreckManager.WRECK_MINUTES_LENGTH);
                TimeEvent.Initialization();
            }
            else
            {
                TimeEvent = new TimeEvent( EVENT_KEY, 90, WreckManager.WRECK_MINUTES_LENGTH);
                TimeEvent.Initialization();
            }
        }
    }
}
