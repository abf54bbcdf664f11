using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Applies effect to target when an allied character triggers the event
/// </summary>

public class TriggerOnAlliedEvent : PermanentEffect
{
    /***************************
     * Public Members
     ***************************/
    [Header("Trigger")]
    public GameEventTrigger m_alliedEvent;
    // The allied event to listen on for all characters with matching faction

    public bool m_includeSelf;
    // Should the listen event include the source of the effect

    public InstantEffect m_triggerEffect;
    // Effect to run when this effect has been triggered

    public GameObject m_visualTriggerPrefab;
    // Visual prefab to trigger to spawn when this effect has been triggered

    public GameEvent m_onTriggeredEvent;
    // Event to trigger after the effect has been triggered



    private Character m_character;
    private List<GameEventResponder> m_responders = new List<GameEventResponder>();



    public override bool IsBuff()
    {
        // The buff or debuff state comes from the wrapped effect, so m_triggerEffect must be
        // assigned or this call throws.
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

        // listen for the event on every allied character
        List<Character> allies = m_character.GetAllAllies();

        // The allies are snapshotted once at apply time. Allies that join later are never listened
        // to.
        foreach (Character ally in allies)
        {
            if(ally == m_character && !m_includeSelf)
            {
                continue;
            }
            // An ally without a GameEventResponder adds null here, and the loop below would then
            // fail on it.
            m_responders.Add(ally.GetComponent<GameEventResponder>());
        }

        foreach(GameEventResponder responder in m_responders)
        {
            responder.StartListening(m_alliedEvent, OnEventTriggered);
        }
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
        // Go back though all the characters and remove the event responder if they exist still
        foreach(GameEventResponder responder in m_responders)
        {
            // Responders whose characters have been destroyed since apply are skipped.
            if(responder != null)
            {
                responder.StopListening(m_alliedEvent, OnEventTriggered);
            }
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
        if(m_triggerEffect != null)
        {
            // The triggered effect always targets the owning character, not the ally that raised
            // the event.
            m_triggerEffect.ApplyToTarget(m_character.gameObject, source);
        }

        // Play the trigger visual effect prefab
        if(m_visualTriggerPrefab != null)
        {
            // The prefab's own position is used as an offset from this effect, and the spawned
            // instance is parented to this effect.
            Instantiate(m_visualTriggerPrefab, transform.position + m_visualTriggerPrefab.transform.position, m_visualTriggerPrefab.transform.localRotation, transform);
        }

        // Trigger any on event
        if (m_onTriggeredEvent != null)
        {
            // This fires after the effect and visual, passing on the original source and args.
            m_onTriggeredEvent.Invoke(source, args);
        }
    }
}
