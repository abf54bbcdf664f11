/*
 * Finds the hero's active and passive LeveledAbilityList components on Awake and makes sure a
 * MultiTag, if present, carries "Hero". It sets each list's level either from an explicit value or
 * from the HeroItem that the InventoryManager holds under this GameObject's name.
 */
using UnityEngine;

// The Hero is mostly a namemker for a specific kind of Character
// Eventually could hold per hero data for things like levelling and progression
public class Hero : MonoBehaviour
{
	public string m_name = string.Empty;
	public Sprite m_portraitImage = null;

	// Active abilities
	public LeveledAbilityList activatedAbilityList
	{
		get { return m_activatedAbilityList; }
	}
	private LeveledAbilityList m_activatedAbilityList = null;

	// Passive abilities
	public LeveledAbilityList pasiveAbilityList
	{
		get { return m_pasiveAbilityList; }
	}
	private LeveledAbilityList m_pasiveAbilityList = null;

	void Awake()
	{
		MultiTag multiTag = GetComponent<MultiTag>();
		// The tag is added only when a MultiTag exists and lacks it.
		if (multiTag != null && !multiTag.HasTag("Hero")) multiTag.AddTag("Hero");

		// The first list of each type is kept; later ones are logged as errors and ignored, and
		// lists of any other type are skipped.
		LeveledAbilityList[] leveledAbilityLists = GetComponents<LeveledAbilityList>();
		foreach(LeveledAbilityList list in leveledAbilityLists)
		{
			if(list.m_abilityType == AbilityComponent.AbilityType.Active)
			{
				if(m_activatedAbilityList != null)
				{
					Debug.LogError("A hero (" + gameObject.name + ") should only have one active ability list");
				}
				else
				{
					m_activatedAbilityList = list;
				}
			}
			else if(list.m_abilityType == AbilityComponent.AbilityType.Passive)
			{
				if (m_pasiveAbilityList != null)
				{
					Debug.LogError("A hero (" + gameObject.name + ") should only have one passive ability list");
				}
				else
				{
					m_pasiveAbilityList = list;
				}
			}
		}
	}

	public void SetActiveAbilityLevel(int level = -1)
	{
		// Zero or negative, including the default -1, means the level comes from the inventory
		// entry.
		if(level <= 0)
		{
			HeroItem item = GetInventoryHeroItem();
			m_activatedAbilityList.SetLevel(item.activeAbilityLevel);
		}
		else
		{
			m_activatedAbilityList.SetLevel(level);
		}
	}

	public void SetPassiveAbilityLevel(int level = -1)
	{
		if (level <= 0)
		{
			HeroItem item = GetInventoryHeroItem();
			m_pasiveAbilityList.SetLevel(item.passiveAbilityLevel);
		}
		else
		{
			m_pasiveAbilityList.SetLevel(level);
		}
	}

	public HeroItem GetInventoryHeroItem()
	{
		InventoryManager inventoryManager = InventoryManager.Get();
		// The lookup uses the GameObject's name, not m_name.
		HeroItem item = inventoryManager.GetItemInfo<HeroItem>(name);

		if (item == null)
		{
			// A missing entry is logged and null is still returned to the caller.
			Debug.LogError("Cannot find HeroItem: " + name + " in Inventory Manager");
		}

		return item;
	}
}
