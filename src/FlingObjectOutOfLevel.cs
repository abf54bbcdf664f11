using UnityEngine;

public class FlingObjectOutOfLevel : MonoBehaviour {

	/// <summary>
	/// Only containers moving at 0.1 units per second or faster fling this object.
	/// </summary>
	private void OnCollisionEnter(Collision collision)
	{
		// Check if it's a container
		GameObject collisionObject = collision.gameObject;
		DeathPop containerRef = collisionObject.GetComponent<DeathPop>();
		if(containerRef == null)
		{
			return;
		}

		// If so, check if the container is moving
		Rigidbody2D rigid2d = collisionObject.GetComponentInParent<Rigidbody2D>();
		if(rigid2d == null)
        {
            return;
        }

        if(rigid2d.velocity.magnitude < 0.1)
        {
            return;
        }

        // If so, apply ourselves to be thrown off the level
		Rigidbody rigid = GetComponent<Rigidbody>();
		float forceConst = rigid.mass * 10.0f;
		Vector2 vel = new Vector2(rigid2d.velocity.x, rigid2d.velocity.y);
		vel = vel.normalized;
		// Impulse follows the container's direction, scaled by this object's mass, plus a z push
		// twice as strong.
		Vector3 forceToApply = new Vector3(vel.x * forceConst, vel.y * forceConst, -2.0f * forceConst);
		rigid.AddForce(forceToApply, ForceMode.Impulse);
	}
}
