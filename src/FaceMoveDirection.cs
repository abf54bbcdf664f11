using UnityEngine;

/// <summary>
/// Turns its rotation target to face the way its body moves; the target's x axis points along the
/// velocity.
/// </summary>
public class FaceMoveDirection : MonoBehaviour
{
	public Transform m_rotationTarget;

	private Rigidbody2D m_rigidbody = null;

	void Start()
	{
		Utility.GetRequiredComponent(gameObject, ref m_rigidbody);
	}

	void Update()
	{
		Vector2 velocity = m_rigidbody.velocity;
		// A body at rest keeps facing its last direction.
		if (velocity.sqrMagnitude <= 0f)
		{
			return;
		}

		float angle = Mathf.Atan2(velocity.y, velocity.x) * Mathf.Rad2Deg;
		m_rotationTarget.rotation = Quaternion.Euler(0f, 0f, angle);
	}

	public Transform GetRotationTarget()
	{
		return m_rotationTarget;
	}
}
