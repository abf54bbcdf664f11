using UnityEngine;

/// <summary>
/// Gold costs of the next level, per kind of upgrade: element 0 is the cost from level 1 to 2;
/// past the end of a table its last cost holds.
/// </summary>
public class UpgradeBalanceController : MonoBehaviour
{
	public int[] m_statsCosts;
	public int[] m_activeCosts;
	public int[] m_passiveCosts;

	static UpgradeBalanceController s_instance;

	public static UpgradeBalanceController Get()
	{
		return s_instance;
	}

	void Awake()
	{
		s_instance = this;
	}

	/// <summary>
	/// Kind is "Stats", "Active" or "Passive". The costs are the same for every hero.
	/// </summary>
	public int GetLevelCost(string kind, int level, string heroName)
	{
		int[] costs = kind == "Stats" ? m_statsCosts : kind == "Active" ? m_activeCosts : m_passiveCosts;
		return costs[Mathf.Clamp(level, 1, costs.Length) - 1];
	}
}
