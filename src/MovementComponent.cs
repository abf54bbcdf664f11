/*
 * Checks each physics step whether this Rigidbody2D is moving by comparing squared speed with a
 * game-wide threshold. Changes of state become start and stop events, updates to Game's
 * moving-puck count and end-of-turn checks. ExpectMovement opens a two-step window: if the puck
 * still has not moved by then, a start and stop pair is sent so the turn can still end. Death or
 * destruction sends a final stop if the puck was moving. Friction modifiers are kept by priority,
 * and drag follows the lowest priority key.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class MovementComponent : MonoBehaviour {
	public AudioSource m_movementAudioSource = null;
	public bool m_countsInPucksMovingTotal = true;

	private GameEventResponder m_responder = null;
	private Rigidbody2D m_rigidbody = null;
	private Vector3 m_lastVelocity = Vector3.zero;

	private int m_expectMovementInUpdates = -1;
	private bool m_wasMoving = false;
	private bool m_isDead = false;
	private float m_initialDrag = -1;

	/// <summary>
	/// Static and shared by all instances; each Start overwrites it with the current value from
	/// Game.
	/// </summary>
	private static float puckMovingThresholdSquared;

	private void Start()
	{
		Utility.GetRequiredComponent(gameObject, ref m_responder);
		Utility.GetRequiredComponent(gameObject, ref m_rigidbody);

		puckMovingThresholdSquared = Game.Get().puckMovingThresholdSquared;

		m_initialDrag = m_rigidbody.drag;

		m_responder.StartListening(GameEventTrigger.OnDeath, OnDeath);

		if (m_movementAudioSource == null)
		{
			try
			{
				m_movementAudioSource = GetComponent<AudioSource>();
			}
			catch
			{
			}
		}
	}

	void FixedUpdate() {

		if (m_isDead)
		{
			return;
		}

		// Comparing squared magnitudes avoids a square root.
		bool isMoving = m_rigidbody.velocity.sqrMagnitude > puckMovingThresholdSquared;

		// make sure we stay in motion long enough for the turn to end
		if (m_expectMovementInUpdates >= 0)
		{
			if (isMoving)
			{
				// Real movement ends the expectation; the normal start edge below takes over.
				m_expectMovementInUpdates = -1;
			}
			else
			{
				// ExpectMovement sets 2: the first still step leaves 1, the second reaches 0 and
				// fires the pair.
				--m_expectMovementInUpdates;

				// We "cancelled out" the abilities movement because after some number of updates, this puc was still not moving
				if (m_expectMovementInUpdates == 0)
				{
					// The start and stop pair keeps Game's moving count balanced and still
					// triggers the end-of-turn check.
					StartedMoving();
					StoppedMoving();
					m_expectMovementInUpdates = -1;
				}
			}
		}
			

		if (isMoving)
		{
			if (!m_wasMoving)
			{
				StartedMoving();
			}
		}
		else
		{
			if (m_wasMoving)
			{
				StoppedMoving();
			}
		}

		// Saved after the checks, so a stop in the next step reports the velocity from while the
		// puck was still moving.
		m_lastVelocity = m_rigidbody.velocity;
		m_wasMoving = isMoving;
	}

	public void StartedMoving()
	{
		GameEventArgs movingArgs = new GameEventArgs();
		movingArgs.Add("velocity", m_rigidbody.velocity);

		if(m_countsInPucksMovingTotal)
		{
			Game.Get().PuckStartedMoving();
		}
		
		m_responder.TriggerEvent(GameEventTrigger.OnStartMoving, gameObject, movingArgs);
	}
	
	public void StoppedMoving()
	{
		GameEventArgs movingArgs = new GameEventArgs();
		movingArgs.Add("velocity", m_lastVelocity);
		movingArgs.Add("fromDeath", false);

		if(m_countsInPucksMovingTotal)
		{
			Game.Get().PuckStoppedMoving();
		}

		m_responder.TriggerEvent(GameEventTrigger.OnStopMoving, gameObject, movingArgs);

		// Stop playing the moving loop sound
		if (m_movementAudioSource != null)
		{
			m_movementAudioSource.Stop();
		}

		// Each stop asks Game to check whether the turn can end.
		Game.Get().RegisterCheckForEndOfTurn();
	}
	public bool IsStationary()
	{
		// Reflects the state at the last FixedUpdate, not the current velocity.
		return !m_wasMoving;
	}

	public void OnDeath(GameObject source, GameEventArgs args)
	{
		m_isDead = true;

		// A puck that dies while moving sends its stop so the moving count does not stay raised.
		if(!IsStationary())
		{
			StoppedMoving();
		}

		if(m_responder != null)
		{ 
			m_responder.StopListening(GameEventTrigger.OnDeath, OnDeath);
		}
	}

	private void OnDestroy()
	{
		// Destruction without a death event still sends the stop and removes the listener.
		if(m_isDead == false)
		{
			OnDeath(null, null);
		}
	}

	public void ExpectMovement()
	{
		m_expectMovementInUpdates = 2;
	}

	private void OnCollisionEnter2D(Collision2D collision)
	{
		GameEventArgs collideArgs = new GameEventArgs();
		collideArgs.Add("target", collision.gameObject);
		// Only the first contact point is reported.
		collideArgs.Add("contact", collision.contacts[0].point);
		m_responder.TriggerEvent(GameEventTrigger.OnCollide, gameObject, collideArgs);
	}

	public Vector3 GetLastVelocity()
	{
		return m_lastVelocity ;
	}

	private SortedList<int, List<FrictionModifierEffect>> m_activeFrictionModifiers = new SortedList<int, List<FrictionModifierEffect>>();
	public void AddActiveFrictionModifier(FrictionModifierEffect frictionModifier)
	{
		// Drag is captured when the first modifier arrives, so changes made while none were active
		// are restored later.
		if (m_activeFrictionModifiers.Count == 0)
		{
			m_initialDrag = m_rigidbody.drag;
		}

		int priority = frictionModifier.priority;
		List<FrictionModifierEffect> effectList = null;
		if(!m_activeFrictionModifiers.TryGetValue(priority, out effectList))
		{
			effectList = new List<FrictionModifierEffect>();
			m_activeFrictionModifiers[priority] = effectList;
		}

		// Adding the same modifier twice has no effect.
		if(effectList.Contains(frictionModifier))
		{
			return;
		}

		effectList.Add(frictionModifier);

		// SortedList orders keys ascending, so the lowest priority value wins, and within it the
		// earliest added modifier.
		List<FrictionModifierEffect> topPriorityEffects = m_activeFrictionModifiers.Values[0];
		m_rigidbody.drag = topPriorityEffects[0].frictionAmount;
	}

	public void RemoveActiveFrictionModifier(FrictionModifierEffect frictionModifier)
	{
		int priority = frictionModifier.priority;
		List<FrictionModifierEffect> effectList = null;
		if (!m_activeFrictionModifiers.TryGetValue(priority, out effectList))
		{
			return;
		}

		effectList.Remove(frictionModifier);

		if(effectList.Count == 0)
		{
			// Empty priority lists are dropped so Values[0][0] below always exists.
			m_activeFrictionModifiers.Remove(priority);
		}

		// While other modifiers remain, drag follows the new top modifier; after the last one it is
		// restored.
		if (m_activeFrictionModifiers.Count == 0)
		{
			m_rigidbody.drag = m_initialDrag;
		}
		else
		{
			m_rigidbody.drag = m_activeFrictionModifiers.Values[0][0].frictionAmount;
		}
	}
}
