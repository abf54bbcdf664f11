using UnityEngine;

/// <summary>
/// Applies effect to target when the target itself triggers the event
/// </summary>

public class TriggerOnSelfEvent : PermanentEffect
{
    /***************************
     * Public Members
     ***************************/
    [Header("Trigger")]

    public GameEventTrigger m_selfEvent;
    // The self event to listen for


    public InstantEffect m_triggerEffect;
    // Effect to run when this effect has been triggered

    public GameObject m_visualTriggerPrefab;
    // Visual prefab to trigger to spawn when this effect has been triggered

    public GameEvent m_onTriggeredEvent;
    // Event to trigger after the effect has been triggered



    private Character m_character;
    private GameEventResponder m_responder;



    public override bool IsBuff()
    {
        // The buff state mirrors m_triggerEffect, which must be set.
        return m_triggerEffect.IsBuff();
    }

    /******************
     * Purpose: Applies the effects of the modifier 
     * 
     * ARGS : Void
     *      
     * Returns : Void
     *      
     *******************/
    protected override void OnApplyEffect()
    {
        Utility.GetRequiredComponent<Character>(transform.parent.gameObject, ref m_character);
        // The responder is cached so that removal unsubscribes from the same component.
        Utility.GetRequiredComponent<GameEventResponder>(m_character.gameObject, ref m_responder);

        // This listens only on the owner's own responder, so only events the owner raises trigger
        // the effect.
        m_responder.StartListening(m_selfEvent, OnEventTriggered);
    }

    /******************
     * Purpose: Removes the effects of this effect 
     * 
     * ARGS: Void
     *     
     * Returns : Void
     *      
     *******************/
    protected override void OnRemoveEffect()
    {
        // The responder may have been destroyed along with the character before removal.
        if (m_responder != null)
        {
            m_responder.StopListening(m_selfEvent, OnEventTriggered);
        }
    }

    /******************
     * Purpose: Event call back when the that triggers this effect has been fired 
     * 
     * ARGS:
     *      GameObject source - Source that triggered the event
     *      GameEventArgs args - Arguments associated with the event
     *      
     * Returns : Void
     *      
     *******************/
    protected void OnEventTriggered(GameObject source, GameEventArgs args)
    {
        // Apply the trigger effect
        if (m_triggerEffect != null)
        {
            // The owner is both the listener and the target.
            m_triggerEffect.ApplyToTarget(m_character.gameObject, source);
        }

        // Play the trigger visual effect prefab
        if (m_visualTriggerPrefab != null)
        {
            // The prefab's position acts as a local offset, and the instance is parented to this
            // effect.
            Instantiate(m_visualTriggerPrefab, transform.position + m_visualTriggerPrefab.transform.position, m_visualTriggerPrefab.transform.localRotation, transform);
        }

        // Trigger any on event
        if (m_onTriggeredEvent != null)
        {
            // This runs last, passing on the original source and args.
            m_onTriggeredEvent.Invoke(source, args);
        }
    }
}
