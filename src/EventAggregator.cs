/*
 * Keeps a record of the latest value for each game event, fed by four signals and by direct
 * ReportEvent calls, and re-broadcasts each event name through its own EventAggregatorSignal.
 * Craft, inventory and attack events are keyed by action plus id, so "CompleteCraft" with item
 * "12" becomes "CompleteCraft12", while player events use the bare action. Because the record
 * outlives the signal, an observer set up later can still ask whether an event already happened,
 * as HasWorkbenchObserver does.
 */
using System.Collections.Generic;
using GALMEZA.Survival.DataBase.GameClasses;
using Zenject;

public class EventAggregator
{
    CraftSignal _craft;
    PlayerSignal _player;
    InventorySignal _inventory;
    AttackSignal _attack;

    EventAggregatorSignal _mySignal;
    /// <summary>
    /// One entry per key; a repeated event overwrites the stored value rather than counting
    /// occurrences.
    /// </summary>
    Dictionary<string, string> _recievedEvents = new Dictionary<string, string>();

    EventAggregator(EventAggregatorSignal eventSignal, CraftSignal craft, PlayerSignal player, InventorySignal inventory, AttackSignal attack)
    {
        _craft = craft;
        _player = player;
        _mySignal = eventSignal;
        _inventory = inventory;
        _attack = attack;

        // Subscriptions start at construction, so events fired before that are never recorded.
        _craft.Listen(OnCraftEventRecieved);
        _player.Listen(OnEventRecieved);
        _inventory.Listen(OnInventoryRecieved);
        _attack.Listen(OnAttackRecieved);
    }

    public void SetRecievedEvents(Dictionary<string, string> events)
    {
        // Stores a copy, so later edits to the caller's dictionary do not reach the record.
        _recievedEvents = new Dictionary<string, string>(events);
    }

	public Dictionary<string,string> GetRecievedEvents()
	{
		// Returns a copy, so callers cannot change the record through it.
		return new Dictionary<string, string>(_recievedEvents);
	}

    public void ReportEvent(string eventName)
    {
        OnEventRecieved(eventName, string.Empty);
    }

	public void ReportEvent(string eventName,string value)
	{
		OnEventRecieved(eventName,value);
	}

	/// <summary>
	/// Stores the value before firing, so a listener that calls IsEventRecived or GetEventValue
	/// from the signal already sees this event.
	/// </summary>
	void OnEventRecieved(string action,string value)
	{
		if (_recievedEvents.ContainsKey(action))
		{
			_recievedEvents[action] = value;
		}
		else
		{
			_recievedEvents.Add(action,value);
		}
		_mySignal.Fire(action);
	}

	/// <summary>
	/// The count is the stored value, so only the latest count is kept per item, not a running
	/// total.
	/// </summary>
	void OnCraftEventRecieved(string action, string itemID, string count)
	{
		OnEventRecieved(action+itemID,count);
	}

	void OnInventoryRecieved(string action,string itemID,string count)
	{
		OnEventRecieved(action+itemID,count);
	}

	/// <summary>
	/// The weapon id becomes the stored value, keyed by action plus target id.
	/// </summary>
	void OnAttackRecieved(string action,string targetID,string weaponID)
	{
		OnEventRecieved(action + targetID, weaponID);
	}

	public bool IsEventRecived(string eventName)
	{
		return _recievedEvents.ContainsKey(eventName);
	}

	public string GetEventValue(string eventName)
	{
		// A missing key reads as "0", the same as a stored zero count; an event reported without a
		// value returns an empty string instead.
		return IsEventRecived(eventName) ? _recievedEvents[eventName] : "0";
	}
}
