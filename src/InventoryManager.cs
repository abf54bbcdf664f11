using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the player's items as child objects, each named as its prefab. Item prefabs are
/// Resources under "InventoryItems/", "InventoryItems/Heroes/" or "InventoryItems/Equipment/".
/// </summary>
public class InventoryManager : MonoBehaviour
{
	static readonly string[] s_itemFolders = { "InventoryItems/", "InventoryItems/Heroes/", "InventoryItems/Equipment/" };

	static InventoryManager s_instance;

	public static InventoryManager Get()
	{
		return s_instance;
	}

	void Awake()
	{
		s_instance = this;
	}

	public InventoryItem GetItem(string itemName)
	{
		foreach (Transform child in transform)
		{
			if (child.name == itemName)
			{
				return child.GetComponent<InventoryItem>();
			}
		}
		return null;
	}

	public InventoryItem GetItemInfo(string itemName)
	{
		return GetItem(itemName);
	}

	/// <summary>
	/// Null for a missing, null or empty name, or when the item is not a T.
	/// </summary>
	public T GetItemInfo<T>(string itemName) where T : InventoryItem
	{
		return GetItem(itemName) as T;
	}

	/// <summary>
	/// Makes the item from its prefab and holds it with amount 0; null when there is no such prefab.
	/// </summary>
	public InventoryItem CreateInventoryItem(string itemName)
	{
		foreach (string folder in s_itemFolders)
		{
			GameObject prefab = Resources.Load<GameObject>(folder + itemName);
			if (prefab != null)
			{
				GameObject itemObject = Instantiate(prefab, transform);
				itemObject.name = prefab.name;
				InventoryItem item = itemObject.GetComponent<InventoryItem>();
				item.m_currentAmount = 0;
				return item;
			}
		}
		return null;
	}

	public void GiveItem(string itemName, int amount)
	{
		InventoryItem item = GetItem(itemName);
		if (item == null)
		{
			item = CreateInventoryItem(itemName);
		}
		item.currentAmount += amount;
	}

	public int GetItemCount(string itemName)
	{
		InventoryItem item = GetItem(itemName);
		if (item == null)
		{
			return 0;
		}
		return item.currentAmount;
	}

	public List<T> GetAllItemsOfType<T>() where T : InventoryItem
	{
		List<T> items = new List<T>();
		foreach (Transform child in transform)
		{
			T item = child.GetComponent<InventoryItem>() as T;
			if (item != null)
			{
				items.Add(item);
			}
		}
		return items;
	}
}
