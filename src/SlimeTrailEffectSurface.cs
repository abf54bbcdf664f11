/*
 * On each physics step while the parent is moving, rebuilds this object's polygon collider from
 * the current trail so the slime surface matches the drawn trail.
 */
using UnityEngine;
using PigeonCoopToolkit.Effects.Trails;

public class SlimeTrailEffectSurface : EffectSurface
{
	public TrailRenderer_Base	m_trail;

	PolygonCollider2D			m_collider;
	MovementComponent			m_movement;
	Rigidbody2D					m_rigidbody;

	
	void Awake()
	{
		Utility.GetRequiredComponent(gameObject, ref m_collider);
		Utility.GetRequiredComponent(transform.parent.gameObject, ref m_movement);
		Utility.GetRequiredComponent(transform.parent.gameObject, ref m_rigidbody);
	}

	private void FixedUpdate()
	{
		if (m_movement.GetLastVelocity().sqrMagnitude < 0.001f && m_rigidbody.velocity.sqrMagnitude < 0.001f)
		{
			return;
		}

		var trail = m_trail.GetTrail();
		if (trail == null)
		{
			m_collider.enabled = false;
			return;
		}
		// The trail holds two vertices per active point. Even indices run forward along one edge
		// and odd ones run back along the other, which closes the outline. With 3 points the order
		// is 0, 2, 4, then 5, 3, 1.
		int pointCount = trail.activePointCount * 2;

		if (!m_collider.enabled)
		{
			m_collider.enabled = true;
		}

		Vector2[] points = new Vector2[ pointCount ];

		int index = 0;
		int pointsIndex = 0;
		while( index < pointCount )
		{
			points[pointsIndex] = trail.verticies[index] - transform.position;
			pointsIndex ++;
			index += 2;
		}

		index -= 1;
		while ( index >= 0 )
		{
			points[pointsIndex] = trail.verticies[index] - transform.position;
			pointsIndex ++;
			index -= 2;
		}

		m_collider.SetPath(0, points);
	}
}
