using UnityEngine;

/// <summary>
/// The player's progress, on the player's object beside its HeroParty: the current and unlocked
/// rooms and the training slots. A training slot is empty (null or "") or holds a hero's name.
/// </summary>
public class PlayerInfo : MonoBehaviour
{
	public int m_currentRoom;
	public int m_unlockedRooms;
	public string[] m_trainingSlots = new string[3];

	private bool m_hasCompletedLevelSinceOpen;

	static PlayerInfo s_instance;

	public static PlayerInfo Get()
	{
		return s_instance;
	}

	void Awake()
	{
		s_instance = this;
	}

	public int currentRoom
	{
		get { return m_currentRoom; }
	}

	public int unlockedRooms
	{
		get { return m_unlockedRooms; }
		set { m_unlockedRooms = value; }
	}

	/// <summary>
	/// Set when a room is won during this session.
	/// </summary>
	public bool hasCompletedLevelSinceOpen
	{
		get { return m_hasCompletedLevelSinceOpen; }
		set { m_hasCompletedLevelSinceOpen = value; }
	}

	/// <summary>
	/// Clamps the index to 0..unlockedRooms and returns the index it set.
	/// </summary>
	public int SetCurrentRoomIndex(int roomIndex)
	{
		m_currentRoom = Mathf.Clamp(roomIndex, 0, m_unlockedRooms);
		return m_currentRoom;
	}

	/// <summary>
	/// The slot index that holds the hero, or -1.
	/// </summary>
	public int HeroInTraining(string heroName)
	{
		for (int i = 0; i < m_trainingSlots.Length; i++)
		{
			if (m_trainingSlots[i] == heroName)
			{
				return i;
			}
		}
		return -1;
	}
}
