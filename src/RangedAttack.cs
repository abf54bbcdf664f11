using UnityEngine;

/// <summary>
/// Shoots its projectile from its position towards a target point.
/// </summary>
public class RangedAttack : MonoBehaviour
{
	public GameObject m_projectilePrefab;
	public float m_projectileSpeed = 5.0f;

	/// <summary>
	/// The projectile is made under this object's parent and records this object as its creator.
	/// </summary>
	public void Shoot(Vector2 target)
	{
		GameObject projectile = Instantiate(m_projectilePrefab, transform.position, Quaternion.identity, transform.parent);

		Vector2 direction = (target - (Vector2)transform.position).normalized;
		projectile.GetComponent<Rigidbody2D>().velocity = direction * m_projectileSpeed;

		projectile.GetComponent<Spawnable>().SetCreator(gameObject);
	}
}
