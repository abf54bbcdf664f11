using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Game events of one object (a character or an item). Its events are also broadcast globally.
/// </summary>
public class GameEventResponder : MonoBehaviour
{
	private Dictionary<GameEventTrigger, GameEvent> m_listeners = new Dictionary<GameEventTrigger, GameEvent>();

	public void StartListening(GameEventTrigger trigger, UnityAction<GameObject, GameEventArgs> listener)
	{
		GameEvent listeners;
		if (!m_listeners.TryGetValue(trigger, out listeners))
		{
			listeners = new GameEvent();
			m_listeners.Add(trigger, listeners);
		}
		listeners.AddListener(listener);
	}

	public void StopListening(GameEventTrigger trigger, UnityAction<GameObject, GameEventArgs> listener)
	{
		GameEvent listeners;
		if (m_listeners.TryGetValue(trigger, out listeners))
		{
			listeners.RemoveListener(listener);
		}
	}

	/// <summary>
	/// Calls this object's listeners, then broadcasts the same trigger globally.
	/// </summary>
	public void TriggerEvent(GameEventTrigger trigger, GameObject sender, GameEventArgs args = null)
	{
		GameEvent listeners;
		if (m_listeners.TryGetValue(trigger, out listeners))
		{
			listeners.Invoke(sender, args);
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
