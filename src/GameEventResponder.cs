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
		GameEventBroadcaster.AddListener(m_listeners, trigger, listener);
	}

	public void StopListening(GameEventTrigger trigger, UnityAction<GameObject, GameEventArgs> listener)
	{
		GameEventBroadcaster.RemoveListener(m_listeners, trigger, listener);
	}

	/// <summary>
	/// Calls this object's listeners, then broadcasts the same trigger globally.
	/// </summary>
	public void TriggerEvent(GameEventTrigger trigger, GameObject sender, GameEventArgs args = null)
	{
		GameEventBroadcaster.Invoke(m_listeners, trigger, sender, args);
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
