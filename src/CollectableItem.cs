using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An item that also remembers which ids have been collected, e.g. the chests found in rooms.
/// </summary>
public class CollectableItem : InventoryItem
{
	List<int> m_collectedIds = new List<int>();

	public bool HasCollected(int id)
	{
		return m_collectedIds.Contains(id);
	}

	public void CollectItem(int id)
	{
		m_collectedIds.Add(id);
	}
}
