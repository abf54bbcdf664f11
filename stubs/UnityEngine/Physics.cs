// Stand-in for the Unity engine (not Unity's code): plain 2D and 3D bodies, colliders and contact data; no collision detection.
namespace UnityEngine
{
	/// <summary>
	/// The fixed step: each non-kinematic Rigidbody2D on a live object moves by velocity * dt, then slows by its drag
	/// (velocity *= 1 / (1 + drag * dt)). Contacts are not detected; the host sends the contact messages.
	/// </summary>
	internal static class Physics2D
	{
		internal static void Step(float dt)
		{
			foreach (GameObject go in EngineHost.s_objects.ToArray())
			{
				if (!EngineHost.IsLive(go))
				{
					continue;
				}
				foreach (Rigidbody2D body in go.GetComponents<Rigidbody2D>())
				{
					if (!body.isKinematic)
					{
						go.transform.position += (Vector3)(body.velocity * dt);
						body.velocity = body.velocity * (1f / (1f + body.drag * dt));
					}
				}
			}
		}
	}

	public class Rigidbody2D : Component
	{
		[field: SerializeField] public Vector2 velocity { get; set; }
		[field: SerializeField] public float drag { get; set; }
		[field: SerializeField] public float mass { get; set; } = 1f;
		[field: SerializeField] public bool isKinematic { get; set; }
		[field: SerializeField] public bool useAutoMass { get; set; }

		/// <summary>An instant push: velocity += force / mass.</summary>
		public void AddForce(Vector2 force)
		{
			velocity += force / mass;
		}
	}

	public enum ForceMode
	{
		Impulse = 1,
	}

	/// <summary>Holds its velocity; the 2D step does not move it.</summary>
	public class Rigidbody : Component
	{
		[field: SerializeField] public Vector3 velocity { get; set; }
		[field: SerializeField] public float mass { get; set; } = 1f;

		/// <summary>An impulse (the only mode the scripts use): velocity += force / mass.</summary>
		public void AddForce(Vector3 force, ForceMode mode)
		{
			velocity += force / mass;
		}
	}

	public class PhysicsMaterial2D : Object
	{
		public float bounciness;
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public PhysicsMaterial2D sharedMaterial;
	}

	public class BoxCollider2D : Collider2D
	{
	}

	public class CircleCollider2D : Collider2D
	{
	}

	public class EdgeCollider2D : Collider2D
	{
		public Vector2[] points = { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) };

		public int pointCount
		{
			get { return points.Length; }
		}
	}

	public class PolygonCollider2D : Collider2D
	{
		[SerializeField] private Vector2[][] m_paths = { new Vector2[0] };

		public Vector2[] GetPath(int index)
		{
			return m_paths[index];
		}

		public void SetPath(int index, Vector2[] points)
		{
			m_paths[index] = (Vector2[])points.Clone();
		}
	}

	public struct ContactPoint2D
	{
		public Vector2 point;
	}

	/// <summary>Built by the host for OnCollisionEnter2D: the other object and one contact point.</summary>
	public class Collision2D
	{
		public Collision2D(GameObject other, Vector2 point)
		{
			gameObject = other;
			contacts = new[] { new ContactPoint2D { point = point } };
		}

		public GameObject gameObject { get; }
		public ContactPoint2D[] contacts { get; }

		public Transform transform
		{
			get { return gameObject.transform; }
		}
	}

	/// <summary>Built by the host for OnCollisionEnter: the other object.</summary>
	public class Collision
	{
		public Collision(GameObject other)
		{
			gameObject = other;
		}

		public GameObject gameObject { get; }
	}
}
