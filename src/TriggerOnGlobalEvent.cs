using UnityEngine;

/// <summary>
/// Applies effect to target if any character triggers the event
/// </summary>

public class TriggerOnGlobalEvent : PermanentEffect
{
    /***************************
     * Public Members
     ***************************/
    [Header("Trigger")]
    public GameEventTrigger m_globalEvent;
    // The global event to listen for
    public InstantEffect m_triggerEffect;
    // Effect to run when this effect has been triggered
    public GameObject m_visualTriggerPrefab;
    // Visual prefab to trigger to spawn when this effect has been triggered
    public GameEvent m_onTriggeredEvent;
    // Event to trigger after the effect has been triggered



    private Character m_character;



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
        // The effect must be parented under a Character.
        Utility.GetRequiredComponent<Character>(transform.parent.gameObject, ref m_character);

        // This listens globally, so the effect fires for an event raised by any character.
        GameEventBroadcaster.StartListening(m_globalEvent, OnEventTriggered);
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
        // This unsubscribes the same delegate that was registered in OnApplyEffect.
        GameEventBroadcaster.StopListening(m_globalEvent, OnEventTriggered);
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
            // The owner is the target and the event raiser is the source, whoever raised it.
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
            // This runs last, after the effect and visual.
            m_onTriggeredEvent.Invoke(source, args);
        }
    }
}
