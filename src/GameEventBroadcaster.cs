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
		GameEvent listeners;
		if (!s_listeners.TryGetValue(trigger, out listeners))
		{
			listeners = new GameEvent();
			s_listeners.Add(trigger, listeners);
		}
		listeners.AddListener(listener);
	}

	public static void StopListening(GameEventTrigger trigger, UnityAction<GameObject, GameEventArgs> listener)
	{
		GameEvent listeners;
		if (s_listeners.TryGetValue(trigger, out listeners))
		{
			listeners.RemoveListener(listener);
		}
	}

	/// <summary>
	/// Calls every listener of the trigger; the event calls them over a copy, so a listener may
	/// start or stop listening from inside its call.
	/// </summary>
	public static void Broadcast(GameEventTrigger trigger, GameObject sender, GameEventArgs args = null)
	{
		GameEvent listeners;
		if (s_listeners.TryGetValue(trigger, out listeners))
		{
			listeners.Invoke(sender, args);
		}
	}
}
