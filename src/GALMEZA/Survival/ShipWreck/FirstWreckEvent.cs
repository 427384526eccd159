/*
 * Sets up the first wreck timer under the key FIRST_WRECK. An existing TimeEvent is disposed,
 * deleted and initialized again. Otherwise a new one is made with 0 as its second argument and the
 * shared wreck length.
 */
using UnityEngine;


namespace GALMEZA.Survival.ShipWreck {
    public class FirstWreckEvent : GameTimeEvent
    {
        public override string EVENT_KEY => "FIRST_WRECK";


        public  override  void Initialize()
        {
            if (TimeEvent != null)
            {
                TimeEvent.Dispose();
                TimeEvent.Delete();
                TimeEvent.Initialization();
            }
            else
            {
                TimeEvent = new TimeEvent( EVENT_KEY, 0, WreckManager.WRECK_MINUTES_LENGTH);
                TimeEvent.Initialization();
            }
        }

    }
}
