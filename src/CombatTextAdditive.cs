using System.Collections;
using UnityEngine;

/// <summary>
/// Floating number over a character: amounts add up on it until it is told it is finished, then it
/// removes itself after a moment.
/// </summary>
public class CombatTextAdditive : MonoBehaviour
{
	public TextMesh m_text;
	public float m_removeDelay = 1.0f;

	private GameObject m_parentCharacter;
	private int m_amount;

	public GameObject parentCharacter
	{
		get { return m_parentCharacter; }
		set { m_parentCharacter = value; }
	}

	/// <summary>
	/// Damage comes as a negative amount and heals as a positive one; the text shows the sum.
	/// </summary>
	public void IncreaseDamageCombatText(int amount, bool finished)
	{
		m_amount += amount;
		m_text.text = m_amount.ToString();

		if (finished)
		{
			StartCoroutine(RemoveAfterDelay());
		}
	}

	IEnumerator RemoveAfterDelay()
	{
		yield return new WaitForSeconds(m_removeDelay);
		Destroy(gameObject);
	}
}
