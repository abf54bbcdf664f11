using UnityEngine;
using TMPro;

/// <summary>
/// The upgrade log: one ability's name and what it does at each of its levels, in the text on its object.
/// </summary>
public class UpgradeLogManager : MonoBehaviour
{
	/// <summary>
	/// Lists levels 1 to 6 from the hero's _NEXTACTIVE_LVLn or _NEXTPASSIVE_LVLn keys; the levels
	/// the hero has reached are in bold.
	/// </summary>
	public void LoadCharacterAbility(HeroItem hero, bool active)
	{
		string heroName = hero.m_heroPrefab.m_name;
		int reachedLevel = active ? hero.activeAbilityLevel : hero.passiveAbilityLevel;
		string log = GetLocalization.GetString(heroName + (active ? "_ACTIVE_NAME" : "_PASSIVE_NAME"));

		for(int level = 1; level <= 6; level++)
		{
			string line = level + ". " + GetLocalization.GetString(heroName + (active ? "_NEXTACTIVE_LVL" : "_NEXTPASSIVE_LVL") + level);
			if(level <= reachedLevel)
			{
				line = "<b>" + line + "</b>";
			}
			log += "\n" + line;
		}
		GetComponent<TextMeshProUGUI>().text = log;
	}
}
