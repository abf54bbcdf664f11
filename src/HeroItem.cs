using UnityEngine;

/// <summary>
/// A hero the player can own: its levels, training record and equipment. Levels start at 1. An
/// equipment slot holds an item name; "None" or empty means nothing is equipped.
/// </summary>
public class HeroItem : InventoryItem
{
	public enum UpgradeType
	{
		None,
		CharacterLevel,
		ActiveLevel,
		PassiveLevel,
	}

	public int m_characterLevel = 1;
	public int m_activeAbilityLevel = 1;
	public int m_passiveAbilityLevel = 1;
	public int m_timeSentToUpgrade;
	public UpgradeType m_upgradeType;
	public string m_equipmentSlot0 = string.Empty;
	public string m_equipmentSlot1 = string.Empty;
	public Hero m_heroPrefab;
	public Color m_heroColour = Color.white;

	public int heroLevel
	{
		get { return m_characterLevel; }
	}

	public int activeAbilityLevel
	{
		get { return m_activeAbilityLevel; }
	}

	public int passiveAbilityLevel
	{
		get { return m_passiveAbilityLevel; }
	}

	public int timeSentToUpgrade
	{
		get { return m_timeSentToUpgrade; }
		set { m_timeSentToUpgrade = value; }
	}

	public UpgradeType upgradeType
	{
		get { return m_upgradeType; }
		set { m_upgradeType = value; }
	}

	public string equipmentSlot0
	{
		get { return m_equipmentSlot0; }
	}

	public string equipmentSlot1
	{
		get { return m_equipmentSlot1; }
	}

	public void UnequipItem0()
	{
		m_equipmentSlot0 = string.Empty;
	}

	public void UnequipItem1()
	{
		m_equipmentSlot1 = string.Empty;
	}
}
