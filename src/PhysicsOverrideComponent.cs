/*
 * Applies mass, drag and bounciness overrides to this object's Rigidbody2D and to a per-object
 * copy of its collider material. On each OnStartTurn broadcast it picks the on-turn or off-turn
 * set, depending on whether the owning Character's player has the turn. When m_differentOffTurn is
 * false, the on-turn set is always used and no Character is needed.
 */
using UnityEngine;

public class PhysicsOverrideComponent : MonoBehaviour {

	[Header("Physics Overrides")]
	public float m_mass = 1.0f;
	public float m_bounce = 1.0f;
	public float m_drag = 1.0f;

	[Header("Off Turn Physics Overrides")]
	public bool m_differentOffTurn = true;
	public float m_offTurnMass = 1.0f;
	public float m_offTurnBounce = 1.0f;
	public float m_offTurnDrag = 1.0f;

	private Collider2D m_collider = null;
	private Rigidbody2D m_rigidbody = null;
	private Character m_character = null;
	private PhysicsMaterial2D m_material = null;


	void Start () {
		Utility.GetRequiredComponent(gameObject, ref m_collider);
		Utility.GetRequiredComponent(gameObject, ref m_rigidbody);
		if(m_differentOffTurn)
		{
			// A Character is required only to find the owner whose turn decides which set applies.
			Utility.GetRequiredComponent(gameObject, ref m_character);
		}
		
		// Copies the shared material so bounce changes affect only this collider; a collider
		// without one gets a new material.
		m_material = m_collider.sharedMaterial != null ? Instantiate(m_collider.sharedMaterial) : new PhysicsMaterial2D();
		// Assigning the copy back makes the collider use it, so the bounciness writes below touch
		// only this object.
		m_collider.sharedMaterial = m_material;

		// Removed again in OnDestroy, so a destroyed object gets no further turn callbacks.
		GameEventBroadcaster.StartListening(GameEventTrigger.OnStartTurn, OnStartTurn);

		//	Have to do this manually at least once in case it's not our turn
		OnStartTurn();
	}

	private void OnStartTurn(GameObject source = null, GameEventArgs args = null)
	{
		if(m_differentOffTurn)
		{
			Player owner = m_character.owner;
			if(owner.IsPlayersTurn())
			{
				SetPhysicsValues();
			}
			else
			{
				SetOffTurnPhysicsValues();
			}
		}
		else
		{
			SetPhysicsValues();
		}
	}

	private void SetPhysicsValues()
	{
		// Auto mass is turned off so the assigned mass is not recalculated from collider area.
		m_rigidbody.useAutoMass = false;
		m_rigidbody.mass = m_mass;
		m_rigidbody.drag = m_drag;
		m_material.bounciness = m_bounce;
	}

	private void SetOffTurnPhysicsValues()
	{
		m_rigidbody.useAutoMass = false;
		m_rigidbody.mass = m_offTurnMass;
		m_rigidbody.drag = m_offTurnDrag;
		m_material.bounciness = m_offTurnBounce;
	}

	private void OnDestroy()
	{
		GameEventBroadcaster.StopListening(GameEventTrigger.OnStartTurn, OnStartTurn);
	}
}
