using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Single game per room: starts play, counts the pucks in motion, passes the turn once nothing
/// moves, and ends the game when a player has no characters left and no blocker remains.
/// </summary>
public class Game : MonoBehaviour
{
	public enum EResult
	{
		Active,
		Victory,
		Defeat,
	}

	/// <summary>
	/// Ways to stop time for a hit-stop; only the time scale is used.
	/// </summary>
	public enum FreezeMethod
	{
		TimeScale,
	}

	public Player m_humanPlayer;
	public Player m_enemyPlayer;
	public bool m_isCombatTextEnabled = true;
	public float m_puckMovingThresholdSquared = 0.01f;

	private Player m_currentPlayer;
	private EResult m_result = EResult.Active;
	// The result waiting for the last blocker to go; Active while none is waiting.
	private EResult m_pendingResult = EResult.Active;
	private bool m_hasStarted;
	private int m_numPucksMoving;
	// The frame a check for the end of the turn was asked in, or -1 when none is asked.
	private int m_endOfTurnCheckFrame = -1;
	private List<GameObject> m_gameBlockers = new List<GameObject>();

	static Game s_instance;

	public Player humanPlayer
	{
		get { return m_humanPlayer; }
	}

	public Player enemyPlayer
	{
		get { return m_enemyPlayer; }
	}

	public Player currentPlayer
	{
		get { return m_currentPlayer; }
	}

	public EResult result
	{
		get { return m_result; }
	}

	public bool isCombatTextEnabled
	{
		get { return m_isCombatTextEnabled; }
	}

	public float puckMovingThresholdSquared
	{
		get { return m_puckMovingThresholdSquared; }
	}

	public static Game Get()
	{
		return s_instance;
	}

	public static FreezeMethod GetFreezeMethod()
	{
		return FreezeMethod.TimeScale;
	}

	void Awake()
	{
		s_instance = this;
	}

	/// <summary>
	/// Play starts on the first Update, after every object's Start has run, so the heroes are
	/// spawned and the room has frozen the bodies. A requested turn-end check runs on a later frame.
	/// </summary>
	void Update()
	{
		if (!m_hasStarted)
		{
			m_hasStarted = true;
			GameEventBroadcaster.Broadcast(GameEventTrigger.OnStartGame, gameObject);
			StartTurn(m_humanPlayer);
		}

		if (m_endOfTurnCheckFrame >= 0 && Time.frameCount > m_endOfTurnCheckFrame)
		{
			m_endOfTurnCheckFrame = -1;
			if (m_numPucksMoving <= 0)
			{
				EndTurn();
			}
		}
	}

	private void StartTurn(Player player)
	{
		m_currentPlayer = player;
		GameEventBroadcaster.Broadcast(GameEventTrigger.OnStartTurn, gameObject);

		// The enemy's moves, if any, start from OnStartTurn listeners, so its turn ends once
		// nothing moves.
		if (player == m_enemyPlayer)
		{
			RegisterCheckForEndOfTurn();
		}
	}

	private void EndTurn()
	{
		GameEventBroadcaster.Broadcast(GameEventTrigger.OnPucksStopped, gameObject);
		GameEventBroadcaster.Broadcast(GameEventTrigger.OnTurnEnd, gameObject);
		StartTurn(m_currentPlayer == m_humanPlayer ? m_enemyPlayer : m_humanPlayer);
	}

	public void PuckStartedMoving()
	{
		m_numPucksMoving++;
	}

	public void PuckStoppedMoving()
	{
		m_numPucksMoving--;
	}

	public void RegisterCheckForEndOfTurn()
	{
		m_endOfTurnCheckFrame = Time.frameCount;
	}

	/// <summary>
	/// Called by a player whose last character was killed: the human losing is a defeat, the enemy
	/// losing a victory.
	/// </summary>
	public void PlayerDefeated(Player player)
	{
		if (player == m_humanPlayer)
		{
			GameEventBroadcaster.Broadcast(GameEventTrigger.OnDefeated, gameObject);
			m_pendingResult = EResult.Defeat;
		}
		else
		{
			m_pendingResult = EResult.Victory;
		}
		TryEndGame();
	}

	public void AddGameBlocker(GameObject blocker)
	{
		m_gameBlockers.Add(blocker);
	}

	public void RemoveGameBlocker(GameObject blocker)
	{
		m_gameBlockers.Remove(blocker);
		TryEndGame();
	}

	/// <summary>
	/// Ends the game with the waiting result once no blocker remains. A victory puts the room's
	/// rewards into the inventory and records the room as won.
	/// </summary>
	private void TryEndGame()
	{
		if (m_result != EResult.Active || m_pendingResult == EResult.Active || m_gameBlockers.Count > 0)
		{
			return;
		}

		m_result = m_pendingResult;
		if (m_result == EResult.Victory)
		{
			foreach (Room.RoomReward reward in Room.Get().GenerateRewards())
			{
				InventoryManager.Get().GiveItem(reward.rewardId, reward.amount);
			}

			PlayerInfo playerInfo = PlayerInfo.Get();
			if (playerInfo.unlockedRooms <= playerInfo.currentRoom)
			{
				playerInfo.unlockedRooms = playerInfo.currentRoom + 1;
			}
			playerInfo.hasCompletedLevelSinceOpen = true;
		}
	}

	/// <summary>
	/// A hit-stop: game time stands still for that many real seconds.
	/// </summary>
	public void FreezeForSeconds(float seconds, FreezeMethod method)
	{
		StartCoroutine(Freeze(seconds));
	}

	IEnumerator Freeze(float seconds)
	{
		Time.timeScale = 0f;
		yield return new WaitForSecondsRealtime(seconds);
		Time.timeScale = 1f;
	}
}
