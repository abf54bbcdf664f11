using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Global game events: anyone may listen for a trigger, and a broadcast calls every listener of
/// that trigger.
/// </summary>
public static class GameEventBroadcaster
{
	private static Dictionary<GameEventTrigger, GameEvent> s_listeners = new Dictionary<GameEventTrigger, GameEvent>();

	public static void StartListening(GameEventTrigger trigger, UnityAction<GameObject, GameEventArgs> listener)
	{
		AddListener(s_listeners, trigger, listener);
	}

	public static void StopListening(GameEventTrigger trigger, UnityAction<GameObject, GameEventArgs> listener)
	{
		RemoveListener(s_listeners, trigger, listener);
	}

	/// <summary>
	/// Calls every listener of the trigger; the event calls them over a copy, so a listener may
	/// start or stop listening from inside its call.
	/// </summary>
	public static void Broadcast(GameEventTrigger trigger, GameObject sender, GameEventArgs args = null)
	{
		Invoke(s_listeners, trigger, sender, args);
	}

	// A table of events by trigger; the global one here and each GameEventResponder's own.

	internal static void AddListener(Dictionary<GameEventTrigger, GameEvent> table, GameEventTrigger trigger, UnityAction<GameObject, GameEventArgs> listener)
	{
		GameEvent listeners;
		if (!table.TryGetValue(trigger, out listeners))
		{
			listeners = new GameEvent();
			table.Add(trigger, listeners);
		}
		listeners.AddListener(listener);
	}

	internal static void RemoveListener(Dictionary<GameEventTrigger, GameEvent> table, GameEventTrigger trigger, UnityAction<GameObject, GameEventArgs> listener)
	{
		GameEvent listeners;
		if (table.TryGetValue(trigger, out listeners))
		{
			listeners.RemoveListener(listener);
		}
	}

	internal static void Invoke(Dictionary<GameEventTrigger, GameEvent> table, GameEventTrigger trigger, GameObject sender, GameEventArgs args)
	{
		GameEvent listeners;
		if (table.TryGetValue(trigger, out listeners))
		{
			listeners.Invoke(sender, args);
		}
	}
}
