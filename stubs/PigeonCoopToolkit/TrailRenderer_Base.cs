// Stand-in for the Pigeon Coop Toolkit trails package (not its code): a trail recorded from its object's movement.
using System.Collections.Generic;
using UnityEngine;

namespace PigeonCoopToolkit.Effects.Trails
{
	/// <summary>A trail's points, oldest first: vertices 2i and 2i+1 are point i's two edges.</summary>
	public class PCTrail
	{
		public int activePointCount;
		public Vector3[] verticies = new Vector3[0];
	}

	/// <summary>
	/// Each Update in which its object has moved, adds a point at the object's position with two edges
	/// half a unit either side of it, across the direction of motion.
	/// </summary>
	public class TrailRenderer_Base : MonoBehaviour
	{
		private readonly List<Vector3> m_edges = new List<Vector3>();
		private PCTrail m_trail;
		private Vector3 m_lastPosition;

		/// <summary>The recorded trail, or null before the object has moved.</summary>
		public PCTrail GetTrail()
		{
			return m_trail;
		}

		private void Start()
		{
			m_lastPosition = transform.position;
		}

		private void Update()
		{
			Vector3 position = transform.position;
			Vector3 motion = position - m_lastPosition;
			if (motion.sqrMagnitude < 1e-8f)
			{
				return;
			}

			Vector3 side = new Vector3(-motion.y, motion.x, 0f).normalized * 0.5f;
			if (m_edges.Count == 0)
			{
				// The first movement also records where the trail began.
				m_edges.Add(m_lastPosition + side);
				m_edges.Add(m_lastPosition - side);
			}
			m_edges.Add(position + side);
			m_edges.Add(position - side);
			m_lastPosition = position;

			if (m_trail == null)
			{
				m_trail = new PCTrail();
			}
			m_trail.activePointCount = m_edges.Count / 2;
			m_trail.verticies = m_edges.ToArray();
		}
	}
}
