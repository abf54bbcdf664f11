using UnityEngine;

/// <summary>
/// The four party members, as Hero prefabs; an empty place is null.
/// </summary>
public class HeroParty : MonoBehaviour
{
	public Hero m_hero0;
	public Hero m_hero1;
	public Hero m_hero2;
	public Hero m_hero3;

	public void SetHero(int partyMemberIndex, Hero hero)
	{
		switch (partyMemberIndex)
		{
			case 0: m_hero0 = hero; break;
			case 1: m_hero1 = hero; break;
			case 2: m_hero2 = hero; break;
			case 3: m_hero3 = hero; break;
		}
	}

	/// <summary>
	/// Creates the hero from the prefab, named as the prefab, with its ability levels set; an
	/// override of -1 reads the level from the hero's HeroItem.
	/// </summary>
	public Hero CreateHero(Hero prefab, int partyMemberIndex, int activeLevelOverride, int passiveLevelOverride)
	{
		Hero hero = Instantiate(prefab);
		hero.name = prefab.name;
		hero.SetActiveAbilityLevel(activeLevelOverride);
		hero.SetPassiveAbilityLevel(passiveLevelOverride);
		return hero;
	}

	/// <summary>
	/// Creates the party member at the index; null when that place is empty.
	/// </summary>
	public Hero CreateHero(int partyMemberIndex, int activeLevelOverride, int passiveLevelOverride)
	{
		Hero prefab = GetHero(partyMemberIndex);
		if (prefab == null)
		{
			return null;
		}
		return CreateHero(prefab, partyMemberIndex, activeLevelOverride, passiveLevelOverride);
	}

	Hero GetHero(int partyMemberIndex)
	{
		switch (partyMemberIndex)
		{
			case 0: return m_hero0;
			case 1: return m_hero1;
			case 2: return m_hero2;
			case 3: return m_hero3;
		}
		return null;
	}
}
