using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Global game events: anyone may listen for a trigger, and a broadcast calls every listener of
/// that trigger.
/// </summary>
public static class GameEventBroadcaster
{
	private static Dictionary<GameEventTrigger, List<UnityAction<GameObject, GameEventArgs>>> s_listeners = new Dictionary<GameEventTrigger, List<UnityAction<GameObject, GameEventArgs>>>();

	public static void StartListening(GameEventTrigger trigger, UnityAction<GameObject, GameEventArgs> listener)
	{
		List<UnityAction<GameObject, GameEventArgs>> listeners;
		if (!s_listeners.TryGetValue(trigger, out listeners))
		{
			listeners = new List<UnityAction<GameObject, GameEventArgs>>();
			s_listeners.Add(trigger, listeners);
		}
		listeners.Add(listener);
	}

	public static void StopListening(GameEventTrigger trigger, UnityAction<GameObject, GameEventArgs> listener)
	{
		List<UnityAction<GameObject, GameEventArgs>> listeners;
		if (s_listeners.TryGetValue(trigger, out listeners))
		{
			listeners.Remove(listener);
		}
	}

	/// <summary>
	/// Calls the listeners over a copy, so a listener may start or stop listening from inside its
	/// call.
	/// </summary>
	public static void Broadcast(GameEventTrigger trigger, GameObject sender, GameEventArgs args = null)
	{
		List<UnityAction<GameObject, GameEventArgs>> listeners;
		if (s_listeners.TryGetValue(trigger, out listeners))
		{
			foreach (var listener in listeners.ToArray())
			{
				listener(sender, args);
			}
		}
	}
}
