using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Game events of one object (a character or an item). Its events are also broadcast globally.
/// </summary>
public class GameEventResponder : MonoBehaviour
{
	private Dictionary<GameEventTrigger, List<UnityAction<GameObject, GameEventArgs>>> m_listeners = new Dictionary<GameEventTrigger, List<UnityAction<GameObject, GameEventArgs>>>();

	public void StartListening(GameEventTrigger trigger, UnityAction<GameObject, GameEventArgs> listener)
	{
		List<UnityAction<GameObject, GameEventArgs>> listeners;
		if (!m_listeners.TryGetValue(trigger, out listeners))
		{
			listeners = new List<UnityAction<GameObject, GameEventArgs>>();
			m_listeners.Add(trigger, listeners);
		}
		listeners.Add(listener);
	}

	public void StopListening(GameEventTrigger trigger, UnityAction<GameObject, GameEventArgs> listener)
	{
		List<UnityAction<GameObject, GameEventArgs>> listeners;
		if (m_listeners.TryGetValue(trigger, out listeners))
		{
			listeners.Remove(listener);
		}
	}

	/// <summary>
	/// Calls this object's listeners (over a copy), then broadcasts the same trigger globally.
	/// </summary>
	public void TriggerEvent(GameEventTrigger trigger, GameObject sender, GameEventArgs args = null)
	{
		List<UnityAction<GameObject, GameEventArgs>> listeners;
		if (m_listeners.TryGetValue(trigger, out listeners))
		{
			foreach (var listener in listeners.ToArray())
			{
				listener(sender, args);
			}
		}
		GameEventBroadcaster.Broadcast(trigger, sender, args);
	}

	/// <summary>
	/// A deactivated or destroyed object gets no trigger exit messages, so it tells its listeners
	/// here instead.
	/// </summary>
	private void OnDisable()
	{
		TriggerEvent(GameEventTrigger.OnColliderDisable, gameObject);
	}
}
