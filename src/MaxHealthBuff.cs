using UnityEngine;

/// <summary>
/// Changed the max health of target
/// </summary>

public class MaxHealthBuff : PermanentEffect
{
    /***************************
     * Public Members
     ***************************/
    [Header("Health Buff")]
    public int m_modifierAmount; //Amount to changed the heath by



    /***************************
     * Private Members
     ***************************/
    private HealthComponent m_health;



    public int buffAmount
    {
        get
        {
            return m_modifierAmount;
        }

        set
        {
            m_modifierAmount = value;
        }
    }

    public override bool IsBuff()
    {
        return m_modifierAmount > 0;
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
        // The component is cached so that removal reverts the same one. If it is null, both apply
        // and remove do nothing.
        m_health = transform.parent.GetComponent<HealthComponent>();
        if (m_health != null)
        {
            m_health.maxHealth += buffAmount;
            // A positive change also raises current health, for example 80/100 with +20 becomes
            // 100/120. A negative change only clamps current health to the new maximum.
            if (buffAmount > 0)
                m_health.currentHealth += buffAmount;
            else
                m_health.currentHealth = Mathf.Min(m_health.currentHealth, m_health.maxHealth);
        }
    }

    /******************
     * Purpose: Removes the effects of this effect 
     * 
     * ARGS : Void
     *      
     * Returns : Void
     *      
     *******************/
    protected override void OnRemoveEffect()
    {
        if (m_health != null)
        {
            m_health.maxHealth -= buffAmount;
            // Removal mirrors apply: it clamps after a positive change and refunds after a
            // negative one. For example, -20 applied at 50/100 gives 50/80, and removal gives
            // 70/100.
            if (buffAmount > 0)
                m_health.currentHealth = Mathf.Min(m_health.currentHealth, m_health.maxHealth);
            else
                m_health.currentHealth -= buffAmount;
        }
    }
}
