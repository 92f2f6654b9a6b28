/*
 * Extends EventTrigger with a helper that wraps one callback in a new TriggerEvent, registers it
 * for the given event type and returns the new entry.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using UnityEngine.Events;

public class EventTriggerExtended : EventTrigger
{
	public Entry AddEntry (EventTriggerType event_id, UnityAction<BaseEventData> callback)
	{
		TriggerEvent trigger_event = new UnityEngine.EventSystems.EventTrigger.TriggerEvent ();
		trigger_event.AddListener (callback);
		EventTrigger.Entry entry = new UnityEngine.EventSystems.EventTrigger.Entry ();
		entry.eventID = event_id;
		entry.callback = trigger_event;
		// The inherited triggers list can be null on a fresh component, so it is created on first
		// use.
		if (triggers == null) {
			triggers = new System.Collections.Generic.List<UnityEngine.EventSystems.EventTrigger.Entry> ();
		}
		triggers.Add (entry);
		return entry;
	}
}
