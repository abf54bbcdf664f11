using System;
using UnityEngine;

/// <summary>
/// Each hero's attack and health per level, by the hero's item name. Element 0 is level 1; past
/// the last level the last value holds.
/// </summary>
public class HeroBalanceController : MonoBehaviour
{
	[Serializable]
	public class HeroStats
	{
		public string name;
		public int[] attack;
		public int[] health;
	}

	public HeroStats[] m_heroes;

	static HeroBalanceController s_instance;

	public static HeroBalanceController Get()
	{
		return s_instance;
	}

	void Awake()
	{
		s_instance = this;
	}

	public int GetMaxAttack(string heroName, int level)
	{
		return ValueAtLevel(GetStats(heroName).attack, level);
	}

	public int GetMaxHealth(string heroName, int level)
	{
		return ValueAtLevel(GetStats(heroName).health, level);
	}

	HeroStats GetStats(string heroName)
	{
		foreach (HeroStats stats in m_heroes)
		{
			if (stats.name == heroName)
			{
				return stats;
			}
		}
		return null;
	}

	static int ValueAtLevel(int[] values, int level)
	{
		return values[Mathf.Clamp(level, 1, values.Length) - 1];
	}
}
