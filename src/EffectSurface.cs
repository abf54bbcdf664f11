/*
 * Applies a duration effect, any extra effects and an entry sound to each object with a
 * HealthComponent that enters this trigger. Options can skip near-still bodies and repeat entries
 * by the same collider. On entry the object's GameEventResponder is told about the surface and
 * subscribed to its collider-disable event. A disable is then handled through the same exit path
 * as a normal trigger exit, which clears the duplicate record and raises the exit-surface event.
 */
using UnityEngine;
using System.Collections.Generic;

public class EffectSurface : MonoBehaviour 
{
    public DurationEffect m_effectPrefab;
    public DurationEffect[] m_additionEffectPrefabs;
    public AudioClip m_onEnterSound;
    public bool m_affectStationary = true;
    public bool m_protectFromDuplicates = false;

    private List<Collider2D> m_colliding = new List<Collider2D>();

	void OnTriggerEnter2D( Collider2D collidedObject )
	{
		HealthComponent healthComp = collidedObject.GetComponent<HealthComponent>();
        if ( healthComp == null )
            return;

        if ( m_affectStationary == false )
        {
            Rigidbody2D rigidBody = collidedObject.GetComponent<Rigidbody2D>();
            // A sqrMagnitude below 0.001 means a speed under about 0.032 units per second; an
            // object with no Rigidbody2D counts as stationary and is skipped.
            if ( rigidBody == null || rigidBody.velocity.sqrMagnitude < 0.001f )
                return;
        }

        if ( m_protectFromDuplicates )
        {
            if ( m_colliding.Contains( collidedObject ) == true )
               return;

            // The collider stays recorded until an exit or collider-disable removes it, so
            // re-entering before then does nothing.
            m_colliding.Add( collidedObject );
        }


        GameEventResponder responder = collidedObject.GetComponent<GameEventResponder>();
        if ( responder != null )
        {
            responder.TriggerEvent( GameEventTrigger.OnEnterSurface, gameObject );
            // Subscribing here lets a collider-disable reach the same exit handling as a real
            // trigger exit.
            responder.StartListening( GameEventTrigger.OnColliderDisable, OnTriggerExit2DGameEventTrigger );
        }
       

        m_effectPrefab.ApplyToTarget( collidedObject.gameObject, gameObject );

        // The array must be assigned; an empty array adds no extra effects.
        for ( int i = 0; i < m_additionEffectPrefabs.Length; ++i )
        {
            m_additionEffectPrefabs[i].ApplyToTarget( collidedObject.gameObject, gameObject );
        }
        
        AudioManager.PlaySound( m_onEnterSound );

	}

    
    void OnTriggerExit2DGameEventTrigger( GameObject sender, GameEventArgs args )
    {
        Collider2D col = sender.GetComponent<Collider2D>();

        if ( m_protectFromDuplicates )
        {            
            // If the sender has no Collider2D, col is null and nothing is removed.
            m_colliding.Remove( col );
        }

        GameEventResponder responder = sender.GetComponent<GameEventResponder>();
        if ( col != null && responder != null )
        {
            responder.StopListening( GameEventTrigger.OnColliderDisable, OnTriggerExit2DGameEventTrigger );

            // OnTriggerExit2D removes the collider and unsubscribes again; repeating both has no
            // further effect.
            OnTriggerExit2D( col );
        }
    }
	
    void OnTriggerExit2D( Collider2D collidedObject )
    {
        if (m_protectFromDuplicates)
        {
            m_colliding.Remove(collidedObject);
        }

        GameEventResponder responder = collidedObject.GetComponent<GameEventResponder>();
        if ( responder != null )
        {
            // Unsubscribing on exit stops a later collider-disable from raising a second exit
            // event.
            responder.StopListening( GameEventTrigger.OnColliderDisable, OnTriggerExit2DGameEventTrigger );
            responder.TriggerEvent( GameEventTrigger.OnExitSurface, gameObject );
        }
            
    }
}
