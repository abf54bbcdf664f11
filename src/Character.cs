using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A puck owned by a player. It joins its owner's characters when it starts with an owner set
/// and whenever its owner is set later, and leaves them, without counting as killed, when destroyed.
/// </summary>
public class Character : MonoBehaviour
{
	public Player m_owner;

	private bool m_isExhausted;

	public Player owner
	{
		get { return m_owner; }
		set
		{
			m_owner = value;
			m_owner.AddCharacter(this);
		}
	}

	/// <summary>
	/// True after StartExhausted until its owner's current (or first) turn ends.
	/// </summary>
	public bool isExhausted
	{
		get { return m_isExhausted; }
	}

	void Start()
	{
		if (m_owner != null)
		{
			m_owner.AddCharacter(this);
		}
	}

	public bool IsAllied(Player player)
	{
		return m_owner == player;
	}

	/// <summary>
	/// The owner's characters, this one included.
	/// </summary>
	public List<Character> GetAllAllies()
	{
		return m_owner.characters;
	}

	/// <summary>
	/// Marks it as having acted this turn, so it is ready again when its owner's next turn starts.
	/// </summary>
	public void StartExhausted()
	{
		if (!m_isExhausted)
		{
			m_isExhausted = true;
			GameEventBroadcaster.StartListening(GameEventTrigger.OnTurnEnd, OnTurnEnd);
		}
	}

	private void OnTurnEnd(GameObject source, GameEventArgs args)
	{
		// OnTurnEnd is broadcast before the turn passes, so the ending turn is still current.
		if (m_owner.IsPlayersTurn())
		{
			m_isExhausted = false;
			GameEventBroadcaster.StopListening(GameEventTrigger.OnTurnEnd, OnTurnEnd);
		}
	}

	private void OnDestroy()
	{
		GameEventBroadcaster.StopListening(GameEventTrigger.OnTurnEnd, OnTurnEnd);
		if (m_owner != null)
		{
			m_owner.characters.Remove(this);
		}
	}
}
