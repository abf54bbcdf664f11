/*
 * When the game is still active, FireProjectile spawns the charge-up visual. Update then waits
 * until that object has been destroyed and fires m_numberOfProjectiles shots through RangedAttack,
 * in the mode set by projectileType. Only the latest visual is tracked, so firing again before it
 * is gone makes the volley wait for the newer one.
 */
using UnityEngine;

public class ShootProjectileDirect : MonoBehaviour
{
	public enum ShootProjectileType
	{
		RandomDirection			= 0,
		RotateAroundACircle		= 1,
		ShootAtTargets			= 2,
	}

 	private RangedAttack m_rangedAttack;

	public ShootProjectileType		projectileType;
	public GameObject m_chargeUpVisual;
	public bool m_attachVisualAsChild;

	//Specific to RotateAroundACircle
	[Header("RotateAroundACircle")]
	public float					m_startAngleDegrees;
	private float					m_activeAngle;
	private GameObject				m_chargeUpVisualObject;
	private bool					m_waitingOnChargeUpVisual;

	//Specific to ShootAtTargets
	[Header("ShootAtTarget")]
	public GameObject[]				m_target;
	private Vector3					m_targetLocation;

	public int						m_numberOfProjectiles    = 1;
	public float					m_angleIncrease         = 12f;


	private void Awake()
	{
		m_rangedAttack = GetComponent<RangedAttack>();
		m_activeAngle = m_startAngleDegrees;
	}

	private void PlayChargeUpVisual()
	{
		if (m_attachVisualAsChild == false)
		{
			// Unattached, the visual is a sibling placed at this object's local position;
			// attached, it sits at this object's origin and follows it.
			m_chargeUpVisualObject = Instantiate(m_chargeUpVisual, transform.parent);
			m_chargeUpVisualObject.transform.localPosition = transform.localPosition;
			m_waitingOnChargeUpVisual = true;
		}
		else
		{
			m_chargeUpVisualObject = Instantiate(m_chargeUpVisual, transform);

			m_chargeUpVisualObject.transform.localPosition = Vector3.zero;
			m_waitingOnChargeUpVisual = true;
		}
	}

	public void FireProjectile()
	{
		// The game state is checked only here, not again when the shots fire after the charge-up.
		if( !CheckIfGameActive() )
		{
			return;
		}

		PlayChargeUpVisual();
	}

	private void Update()
	{
		if (!m_waitingOnChargeUpVisual)
		{
			return;
		}
		if (m_chargeUpVisualObject == null)
		{
			m_waitingOnChargeUpVisual = false;

			ShootProjectile();
		}
	}

	private void ShootProjectile()
	{
		for (int count = 0; count < m_numberOfProjectiles; count++)
		{
			switch (projectileType)
			{
				case ShootProjectileType.RandomDirection:
					FireProjectileRandomly();
					break;
				case ShootProjectileType.RotateAroundACircle:
					FireInACircle();
					break;
				case ShootProjectileType.ShootAtTargets:
					FireShootAtTargets();
					break;
				default:
					break;
			}
		}
	}

	public static Vector2 RadianToVector2(float radian)
	{
		return new Vector2(Mathf.Cos(radian), Mathf.Sin(radian));
	}

	public static Vector2 DegreeToVector2(float degree)
	{
		return RadianToVector2(degree * Mathf.Deg2Rad);
	}

	public static Vector2 IncreaseTargetDistance(Vector2 inputVector)
	{
		// Turns a unit direction into an offset 100 units long; the shooter aims at its own
		// position plus that offset.
		return new Vector2(inputVector.x * 100f, inputVector.y * 100f);
	}

	private void FireProjectileRandomly()
	{
			// Random.value lies between 0 and 1, so each shot picks its own angle from 0 to 360
			// degrees.
			float angle = Random.value * 360;
			m_rangedAttack.Shoot((Vector2)transform.position + IncreaseTargetDistance(DegreeToVector2(angle)));
	}

	//FireInACircle
	private void FireInACircle()
	{
		m_rangedAttack.Shoot((Vector2)transform.position + IncreaseTargetDistance(DegreeToVector2(m_activeAngle)));
		// The angle carries over between volleys. With a start of 0, an increase of 12 and three
		// projectiles, shots fire at 0, 12 and 24, and the next volley begins at 36.
		m_activeAngle += m_angleIncrease;
	}
	//FireShootAtTargets
	private void FireShootAtTargets()
	{
		// This runs once per projectile, so each volley fires m_numberOfProjectiles shots at every
		// non-null target.
		foreach (GameObject target in m_target)
		{
			if (target != null)
			{
				m_targetLocation = target.transform.position;
				m_rangedAttack.Shoot(m_targetLocation);
			}
		}
	}

	private bool CheckIfGameActive()
	{
		if( Game.Get().result == Game.EResult.Active )
		{
			return true;
		}

		return false;
	}
}
