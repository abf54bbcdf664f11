using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One side of the game: keeps its characters and tells the game when the last one is killed.
/// </summary>
public class Player : MonoBehaviour
{
	private List<Character> m_characters = new List<Character>();

	public List<Character> characters
	{
		get { return m_characters; }
	}

	public bool IsPlayersTurn()
	{
		return Game.Get().currentPlayer == this;
	}

	public void AddCharacter(Character character)
	{
		if (!m_characters.Contains(character))
		{
			m_characters.Add(character);
		}
	}

	public void CharacterKilled(Character character)
	{
		m_characters.Remove(character);
		if (m_characters.Count == 0)
		{
			Game.Get().PlayerDefeated(this);
		}
	}
}
