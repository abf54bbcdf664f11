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
		int[] costs;
		switch (kind)
		{
			case "Stats": costs = m_statsCosts; break;
			case "Active": costs = m_activeCosts; break;
			case "Passive": costs = m_passiveCosts; break;
			default:
				Debug.LogError("Unknown upgrade kind: " + kind);
				return 0;
		}
		return costs[Mathf.Clamp(level, 1, costs.Length) - 1];
	}
}
