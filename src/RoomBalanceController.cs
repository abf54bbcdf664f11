using UnityEngine;

/// <summary>
/// Scales enemy stats and the gold reward by the current room's difficulty.
/// </summary>
public class RoomBalanceController : MonoBehaviour
{
	public int m_baseGold;

	static RoomBalanceController s_instance;

	public static RoomBalanceController Get()
	{
		return s_instance;
	}

	void Awake()
	{
		s_instance = this;
	}

	public int ScaleEnemyStat(int stat)
	{
		return Mathf.RoundToInt(stat * Room.Get().baseDifficulty);
	}

	public float GetGoldEarned()
	{
		return m_baseGold * Room.Get().baseDifficulty;
	}
}
