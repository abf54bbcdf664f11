using UnityEngine;

/// <summary>
/// An item the player can hold, on the item's prefab. Changing the amount raises
/// OnItemValueChanged on the item's GameEventResponder.
/// </summary>
public class InventoryItem : MonoBehaviour
{
	public int m_currentAmount;

	public int currentAmount
	{
		get { return m_currentAmount; }
		set
		{
			m_currentAmount = value;
			GameEventResponder gameEvents = GetComponent<GameEventResponder>();
			if (gameEvents != null)
			{
				gameEvents.TriggerEvent(GameEventTrigger.OnItemValueChanged, gameObject);
			}
		}
	}
}
