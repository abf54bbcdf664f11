using UnityEngine;

/// <summary>
/// One ability object per level of a hero's active or passive ability: element 0 is level 1.
/// </summary>
public class LeveledAbilityList : MonoBehaviour
{
	public AbilityComponent.AbilityType m_abilityType;
	public GameObject[] m_abilityLevels;

	/// <summary>
	/// Turns on the ability of that level and turns off the others.
	/// </summary>
	public void SetLevel(int level)
	{
		for (int i = 0; i < m_abilityLevels.Length; i++)
		{
			m_abilityLevels[i].SetActive(i == level - 1);
		}
	}
}
