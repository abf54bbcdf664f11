using UnityEngine;

/// <summary>
/// Sets the target's drag while it lasts; of several modifiers on one target the lowest priority
/// number wins (see MovementComponent).
/// </summary>
public class FrictionModifierEffect : DurationEffect
{
	[Header("Friction")]
	public int m_priority;
	public float m_frictionAmount;

	private MovementComponent m_movement;

	public int priority
	{
		get { return m_priority; }
	}

	public float frictionAmount
	{
		get { return m_frictionAmount; }
	}

	public override bool IsBuff()
	{
		return false;
	}

	protected override bool CanTarget()
	{
		if (m_target.GetComponent<MovementComponent>() == null)
		{
			return false;
		}

		return base.CanTarget();
	}

	protected override void OnApplyEffect()
	{
		m_movement = m_target.GetComponent<MovementComponent>();
		m_movement.AddActiveFrictionModifier(this);
	}

	protected override void OnRemoveEffect()
	{
		// The movement component may have gone with the target.
		if (m_movement != null)
		{
			m_movement.RemoveActiveFrictionModifier(this);
		}
	}
}
