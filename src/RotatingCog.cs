/*
 * Spins this object in place, in proportion to how far its parent has moved since the last counted
 * frame, around the axis chosen by m_cogDirection.
 */
using UnityEngine;

public class RotatingCog : MonoBehaviour
{
	public enum CogDirection
	{
		x = 0,
		y = 1,
		z = 2,
	}

	public bool m_invertSpinDirection;
	public CogDirection m_cogDirection;

	private Vector3 m_lastPosition;
	private float m_rotationAngle;

	private float m_cogSizeFactor = 100f;

	private void Start()
	{
		m_lastPosition = transform.parent.position;
	}

	private void Update()
	{
		Vector3 movementVector = transform.parent.position - m_lastPosition;

		float distanceX = movementVector.x;
		float distanceY = movementVector.y;

		// m_lastPosition is not updated on skipped frames, so small moves add up until together
		// they pass 0.01.
		if (movementVector.magnitude <= 0.010) return;

		distanceY = distanceY * m_cogSizeFactor;
		distanceX = distanceX * m_cogSizeFactor;

		// Both branches reduce to minus the sign of x times the length, with Sign(0) counting as
		// positive. A move of (0.02, -0.01) scales to (2, -1) and turns the cog by about -2.24
		// degrees.
		if (Mathf.Sign(distanceX) + Mathf.Sign(distanceY) == 0)
		{
			m_rotationAngle = Mathf.Sign(distanceY) * Mathf.Sqrt(Mathf.Pow(distanceY, 2) + Mathf.Pow(distanceX, 2));
		}
		else
		{
			m_rotationAngle = -Mathf.Sign(distanceY) * Mathf.Sqrt(Mathf.Pow(distanceY, 2) + Mathf.Pow(distanceX, 2));
		}

		if (m_invertSpinDirection)
		{
			m_rotationAngle *= -1f;
		}

		if (m_cogDirection == CogDirection.x)
		{
			transform.Rotate(m_rotationAngle, 0f, 0f);
		}
		else if (m_cogDirection == CogDirection.y)
		{
			transform.Rotate(0f, m_rotationAngle, 0f);
		}
		else if (m_cogDirection == CogDirection.z)
		{
			transform.Rotate(0f, 0f, m_rotationAngle);
		}

		m_lastPosition = transform.parent.position;
	}
}
