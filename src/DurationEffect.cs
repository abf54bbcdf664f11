using UnityEngine;

/// <summary>
/// Base of every effect. Applying the effect puts a copy of it under the target; the copy lasts
/// m_turns turns, counted at each turn end, and goes with its target.
/// </summary>
public abstract class DurationEffect : MonoBehaviour
{
	[Header("Duration")]
	public int m_turns = 1;

	protected GameObject m_target;
	protected GameObject m_source;

	private int m_turnsLeft;
	private bool m_isApplied = false;

	public abstract bool IsBuff();

	/// <summary>
	/// Puts a copy of this effect under the target and applies it, or removes the copy again when
	/// the target can't take it.
	/// </summary>
	public void ApplyToTarget(GameObject target, GameObject source)
	{
		DurationEffect effect = Instantiate(this, target.transform);
		effect.m_target = target;
		effect.m_source = source;

		if (!effect.CanTarget())
		{
			Destroy(effect.gameObject);
			return;
		}

		effect.m_isApplied = true;
		effect.OnApplyEffect();
		effect.StartDuration();
	}

	/// <summary>
	/// Allows a target that still exists and is not dead.
	/// </summary>
	protected virtual bool CanTarget()
	{
		if (m_target == null)
		{
			return false;
		}

		HealthComponent health = m_target.GetComponent<HealthComponent>();
		return health == null || !health.IsDead();
	}

	protected abstract void OnApplyEffect();

	protected virtual void OnRemoveEffect()
	{
	}

	/// <summary>
	/// Runs once the effect is applied: starts counting its turns.
	/// </summary>
	protected virtual void StartDuration()
	{
		m_turnsLeft = m_turns;
		GameEventBroadcaster.StartListening(GameEventTrigger.OnTurnEnd, OnTurnEnd);
	}

	/// <summary>
	/// Ends the effect now and removes its copy.
	/// </summary>
	protected void RemoveEffect()
	{
		EndEffect();
		Destroy(gameObject);
	}

	private void OnTurnEnd(GameObject sender, GameEventArgs args)
	{
		--m_turnsLeft;
		if (m_turnsLeft <= 0)
		{
			RemoveEffect();
		}
	}

	/// <summary>
	/// Takes the effect off once, however the copy goes (run out, taken away or with its target).
	/// </summary>
	private void EndEffect()
	{
		if (!m_isApplied)
		{
			return;
		}

		m_isApplied = false;
		GameEventBroadcaster.StopListening(GameEventTrigger.OnTurnEnd, OnTurnEnd);
		OnRemoveEffect();
	}

	private void OnDestroy()
	{
		EndEffect();
	}
}
