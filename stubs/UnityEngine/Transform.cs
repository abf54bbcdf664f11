// Stand-in for the Unity engine (not Unity's code): Transform, the parent/child tree with positions.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// position = parent's position + localPosition. Rotation and scale are kept as set, not composed with the
	/// parent's (rotation and localRotation are the same value). foreach runs over the children.
	/// </summary>
	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> m_children = new List<Transform>();
		private Transform m_parent;
		private Vector3 m_localPosition;
		private Quaternion m_localRotation = Quaternion.identity;
		private Vector3 m_localScale = new Vector3(1f, 1f, 1f);

		internal Transform()
		{
		}

		public Transform parent
		{
			get { return m_parent; }
			set { SetParent(value); }
		}

		public Vector3 localPosition
		{
			get { return m_localPosition; }
			set { m_localPosition = value; }
		}

		public Vector3 position
		{
			get { return m_parent == null ? m_localPosition : m_parent.position + m_localPosition; }
			set { m_localPosition = m_parent == null ? value : value - m_parent.position; }
		}

		public Quaternion localRotation
		{
			get { return m_localRotation; }
			set { m_localRotation = value; }
		}

		public Quaternion rotation
		{
			get { return m_localRotation; }
			set { m_localRotation = value; }
		}

		public Vector3 eulerAngles
		{
			get { return m_localRotation.eulerAngles; }
			set { m_localRotation = Quaternion.Euler(value); }
		}

		public Vector3 localScale
		{
			get { return m_localScale; }
			set { m_localScale = value; }
		}

		public int childCount
		{
			get { return m_children.Count; }
		}

		public Transform GetChild(int index)
		{
			return m_children[index];
		}

		/// <summary>Turns by the given degrees about the local axes.</summary>
		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			m_localRotation = m_localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
		}

		/// <summary>Keeps the world position. Sends OnEnable/OnDisable if activity changes.</summary>
		public void SetParent(Transform newParent)
		{
			Vector3 world = position;
			SetParentQuietly(newParent);
			position = world;
			EngineHost.Refresh(gameObject);
		}

		internal void SetParentQuietly(Transform newParent)
		{
			if (m_parent != null)
			{
				m_parent.m_children.Remove(this);
			}
			m_parent = newParent;
			if (newParent != null)
			{
				newParent.m_children.Add(this);
			}
		}

		/// <summary>A direct child by name.</summary>
		public Transform Find(string name)
		{
			return m_children.Find(child => child.name == name);
		}

		public Transform FindChild(string name)
		{
			return Find(name);
		}

		public IEnumerator GetEnumerator()
		{
			return m_children.ToArray().GetEnumerator();
		}
	}
}
