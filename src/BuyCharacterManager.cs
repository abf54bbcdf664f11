using UnityEngine;

/// <summary>
/// The buy sheet's hero: shows a model of the hero that is for sale.
/// </summary>
public class BuyCharacterManager : MonoBehaviour
{
	public Transform m_heroDisplayPoint;

	private HeroItem m_activeHero = null;
	private GameObject m_heroModel = null;

	public HeroItem activeHero
	{
		get { return m_activeHero; }
	}

	/// <summary>
	/// Replaces any model shown before with a copy of the hero's prefab at the display point.
	/// </summary>
	public void SetHero(HeroItem hero)
	{
		DestroyHero();
		m_activeHero = hero;
		m_heroModel = Instantiate(hero.m_heroPrefab, m_heroDisplayPoint).gameObject;
		m_heroModel.transform.localPosition = Vector3.zero;
	}

	public void DestroyHero()
	{
		if(m_heroModel != null)
		{
			Destroy(m_heroModel);
			m_heroModel = null;
		}
	}
}
