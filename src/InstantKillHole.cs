/*
 * Kills anything with a HealthComponent that stays in this trigger, then makes the collider solid,
 * plays a sound and raises the trap through its Animator. ResetTrap lowers the trap again. It is
 * reached from a game event chosen by m_deathTrapType, or straight from TrapUpFinishAnimate. A
 * reset that arrives while the trap is rising is deferred through m_waitingForAnimationEnd.
 * TrapDownFinishAnimate turns the collider back into a trigger and clears the flags, which arms
 * the trap again.
 */
using UnityEngine;

public class InstantKillHole : MonoBehaviour
{
	public enum TrapTypes
	{
		AlwaysActive        = 0,
		ResetOnPuckStopped  = 1,
		ResetOnTurnEnd      = 2,
		NeverReset          = 3,
	};
	public TrapTypes m_deathTrapType;

	public AudioClip m_springActivateSound;

	private bool m_trapIsUp;
	private bool m_currentlyAnimating;

	private bool m_waitingForAnimationEnd;

	/// <summary>
	/// Returns the angle of v in degrees, measured clockwise from +y, in the range 0 to 360.
	/// Atan2(x, y) is negative for negative x, and adding 360 wraps it, so (-1, 0) gives 270 and
	/// (1, 0) gives 90.
	/// </summary>
	public static float Vector2Angle( Vector2 v )
	{
		if (v.x < 0)
		{
			return 360 - (Mathf.Atan2(v.x, v.y) * Mathf.Rad2Deg * -1);
		}
		return Mathf.Atan2(v.x, v.y) * Mathf.Rad2Deg;
	}

	private void Start()
	{
		if (m_springActivateSound == null)
		{
			m_springActivateSound = AudioManager.Get().GetSharedAudioClip("AudioBooksSpringBoardTobehEdit", false);
		}
	}

	private void OnTriggerStay2D(Collider2D collidedObject)
	{
		HealthComponent health = collidedObject.gameObject.GetComponent<HealthComponent>();
		if( health == null )
		{
			return;
		}

		health.Kill();

		gameObject.GetComponent<Collider2D>().isTrigger = false;
		AudioManager.PlaySound(m_springActivateSound, 1.0f);
		ActivateTrapVisual();

		// The listener is removed again when the trap goes down or the trap is destroyed.
		if (m_deathTrapType == TrapTypes.ResetOnPuckStopped)
		{
			GameEventBroadcaster.StartListening(GameEventTrigger.OnPucksStopped, ResetTrap);
		}
		else if (m_deathTrapType == TrapTypes.ResetOnTurnEnd)
		{
			GameEventBroadcaster.StartListening(GameEventTrigger.OnTurnEnd, ResetTrap);
		}
	}

	private void ActivateTrapVisual()
	{
		m_trapIsUp = true;
		m_currentlyAnimating = true;
		GetComponent<Animator>().Play("DeathTrapUp");
	}

	public void TrapUpFinishAnimate()
	{
		m_currentlyAnimating = false;

		// AlwaysActive lowers as soon as the rise finishes. NeverReset registers no listener, so
		// unless ResetTrap was already requested, it crossfades to the waiting state and stays up.
		if (m_deathTrapType == TrapTypes.AlwaysActive)
		{
			ResetTrap();
		}
		else if (m_waitingForAnimationEnd)
		{
			ResetTrap();
		}
		else
		{
			GetComponent<Animator>().CrossFade("DeathTrapWaiting", 0.1f );
		}
	}

	public void TrapDownFinishAnimate()
	{
		gameObject.GetComponent<Collider2D>().isTrigger = true;
		m_trapIsUp = false;
		m_waitingForAnimationEnd = false;
	}

	private void OnDestroy()
	{
		GameEventBroadcaster.StopListening(GameEventTrigger.OnPucksStopped, ResetTrap);
		GameEventBroadcaster.StopListening(GameEventTrigger.OnTurnEnd, ResetTrap);
	}

	private void ResetTrap(GameObject sender = null, GameEventArgs eventArgs = null)
	{
		if (m_currentlyAnimating)
		{
			m_waitingForAnimationEnd = true;
			return;
		}

		if (m_trapIsUp)
		{
			GameEventBroadcaster.StopListening(GameEventTrigger.OnPucksStopped, ResetTrap);
			GameEventBroadcaster.StopListening(GameEventTrigger.OnTurnEnd, ResetTrap);
			GetComponent<Animator>().CrossFade("DeathTrapDown", 0.1f );
		}
	}
}
