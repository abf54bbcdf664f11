using UnityEngine;

/// <summary>
/// Gear a hero can equip; its bonuses add to the hero's attack and health and may be negative.
/// </summary>
public class EquipmentItem : InventoryItem
{
	public int m_itemDamage;
	public int m_itemHealth;
	public Sprite m_itemImage;

	public int itemDamage
	{
		get { return m_itemDamage; }
	}

	public int itemHealth
	{
		get { return m_itemHealth; }
	}
}
