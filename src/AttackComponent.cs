using UnityEngine;

/// <summary>
/// Deals its base damage plus any bonus to anything with health that its puck hits on its owner's
/// turn, except a character of the same player.
/// </summary>
public class AttackComponent : MonoBehaviour
{
	public int m_baseDamage = 1;

	private int m_bonusDamage;
	private Character m_character = null;
	private GameEventResponder m_responder = null;

	void Start()
	{
		Utility.GetRequiredComponent(gameObject, ref m_character);
		Utility.GetRequiredComponent(gameObject, ref m_responder);
		m_responder.StartListening(GameEventTrigger.OnCollide, OnCollide);
	}

	public void BoostBonusDamage(int amount)
	{
		m_bonusDamage += amount;
	}

	public void ReduceBonusDamage(int amount)
	{
		m_bonusDamage -= amount;
	}

	private void OnCollide(GameObject source, GameEventArgs args)
	{
		if (!m_character.owner.IsPlayersTurn())
		{
			return;
		}

		GameObject target = (GameObject)args["target"];
		Character targetCharacter = target.GetComponent<Character>();
		HealthComponent targetHealth = target.GetComponent<HealthComponent>();
		if (targetHealth == null || (targetCharacter != null && targetCharacter.IsAllied(m_character.owner)))
		{
			return;
		}

		targetHealth.Damage(m_baseDamage + m_bonusDamage, gameObject);
	}
}
