/*
 * Base for the timed events that WreckManager polls. CheckIsActive makes sure a TimeEvent exists
 * and adds the event, with a generator picked by PeekRandom, while it is active. Once the event
 * has ended, it is reinitialized and removed. Subclasses supply EVENT_KEY and Initialize.
 */
using UnityEngine;


public class GameTimeEvent : MonoBehaviour
{
    public TimeEvent TimeEvent;
    public virtual string EVENT_KEY => throw new System.Exception("EVENT_KEY NOT INITED");

    public void CheckIsActive( GALMEZA.Survival.ShipWreck.WreckManager manager)
    {
        if (TimeEvent == null || (TimeEvent!= null && TimeEvent.IsInited == false))
            Initialize();
        
        if (TimeEvent.IsActive())
            manager.AddEvent(EVENT_KEY, manager.Awalible.PeekRandom());
        // Runs after the active check, so adding and removing can both happen in one call.
        if (TimeEvent.IsEnded())
        {
            Initialize();
            manager.RemoveEvent(EVENT_KEY);
        }
    }

    public virtual  void Initialize()
    {
        Debug.LogError("Not Implemented.");
    }

    private void OnDisable()
    {
        Dispose();
    }

    protected virtual void Dispose()
    {
        if(TimeEvent != null)
            TimeEvent.Dispose();
    }
}
