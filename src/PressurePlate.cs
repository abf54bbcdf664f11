/*
 * Moves the child PressurePlateButton down when a Character enters the trigger and back up when
 * the last one leaves, invoking m_onTriggered and m_onUntriggered on those changes. Characters
 * inside are tracked in m_objectsinTrigger. A character whose GameEventResponder raises
 * OnColliderDisable is handled as if it had left. In OneShot mode exits are ignored, so the plate
 * stays down until ResetPressurePlate raises it. Update moves the button by lerping its local
 * position.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class PressurePlate : MonoBehaviour
{
	public enum PressurePlateType
	{
		OneShot = 0,
		WhileTriggered = 1,
	}

	public PressurePlateType m_pressurePlateType;

	private GameObject m_button;
	public UnityEvent m_onTriggered;
	public UnityEvent m_onUntriggered;

	private Vector3 m_targetPosition;
	private Vector3 m_currentPosition;
	private Vector3 m_startposition;
	private float m_elapsedTime;
	private float m_animationTime = 0.2f;
	private bool m_isAnimating;
	private bool m_isButtonUp = true;
	private float m_startZ;
	private List<GameObject> m_objectsinTrigger;

	public Vector3 currentPosition
	{ 
		get { return m_currentPosition; } 
	}

	private void Awake()
	{
		m_button = transform.FindChild("PressurePlateButton").gameObject;
		m_startZ = m_button.transform.localPosition.z;
		m_objectsinTrigger = new List<GameObject>();
	}

	private void Update()
	{
		// Remove returns true only if a null entry was found, and it removes at most one per
		// frame. Only a WhileTriggered plate reacts when that empties the list.
		if (m_objectsinTrigger.Remove(null))
		{
			if (m_pressurePlateType != PressurePlateType.OneShot)
			{
				if (m_objectsinTrigger.Count == 0)
				{
					AnimateUp();
					m_onUntriggered.Invoke();
				}
			}
		}

		if (!m_isAnimating)
		{
			return;
		}

		m_currentPosition = m_button.transform.position;
		// Lerp clamps t to 1, so after 0.2 seconds the button holds at the target.
		// m_currentPosition is the world position read before this move.
		m_button.transform.localPosition = Vector3.Lerp(m_startposition, m_targetPosition, m_elapsedTime / m_animationTime);
		m_elapsedTime += Time.deltaTime;
	}

	private void OnTriggerEnter2D(Collider2D collidedObject)
	{
		Character character = collidedObject.GetComponent<Character>();
		if( character == null )
		{
			return;
		}

		if (!m_objectsinTrigger.Contains(collidedObject.gameObject))
		{
			m_objectsinTrigger.Add(collidedObject.gameObject);
			var responder = collidedObject.GetComponent<GameEventResponder>();
			if (responder != null)
			{
				responder.StartListening(GameEventTrigger.OnColliderDisable, OnTriggerExit2DGameEventTrigger);

			}
		}


		if (m_isButtonUp)
		{
			AnimateDown();
			m_onTriggered.Invoke();
		}
	}

	private void OnTriggerExit2DGameEventTrigger(GameObject sender, GameEventArgs args)
	{
		var collidedObject = sender.GetComponent<Collider2D>();
		var responder = sender.GetComponent<GameEventResponder>();
		if (collidedObject != null && responder != null)
		{
			responder.StopListening(GameEventTrigger.OnColliderDisable, OnTriggerExit2DGameEventTrigger);
			OnTriggerExit2D(collidedObject);
		}
	}

	private void OnTriggerExit2D(Collider2D collidedObject)
	{
		Character character = collidedObject.GetComponent<Character>();
		if (character == null)
		{
			return;
		}

		var responder = collidedObject.GetComponent<GameEventResponder>();
		if (responder != null)
		{
			responder.StopListening(GameEventTrigger.OnColliderDisable, OnTriggerExit2DGameEventTrigger);
		}

		if (m_pressurePlateType == PressurePlateType.OneShot)
		{
			return;
		}

		if (m_objectsinTrigger.Contains(collidedObject.gameObject))
		{
			m_objectsinTrigger.Remove(collidedObject.gameObject);
		}


		if (m_isButtonUp == false)
		{
			if (m_objectsinTrigger.Count == 0 )
			{
				AnimateUp();
				m_onUntriggered.Invoke();
			}
		}
	}

	private void AnimateDown()
	{
		m_startposition = m_button.transform.localPosition;
		m_targetPosition = new Vector3( 0, 0, 0 );
		m_isButtonUp = false;
		m_isAnimating = true;
		m_elapsedTime = 0;
	}

	private void AnimateUp() 
	{
		m_startposition = m_button.transform.localPosition;
		// Raising restores only the recorded z; x and y go to zero, as they do in AnimateDown.
		m_targetPosition = new Vector3(0, 0, m_startZ);
        m_isButtonUp = true;
        m_isAnimating = true;
        m_elapsedTime = 0;
    }

	/// <summary>
	/// Raises the plate without invoking m_onUntriggered and without clearing the tracked
	/// characters.
	/// </summary>
	public void ResetPressurePlate()
	{
		AnimateUp();
		m_isButtonUp = true;
	}
}
