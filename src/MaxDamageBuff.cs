using UnityEngine;

//
//Adds the modifier buff amount to max damage
//
public class MaxDamageBuff : PermanentEffect
{
    /**************************************
     *  Inspector
     ***************************************/
    [Header("Damage Buff")]
    public int m_modifierAmount; //Amount to change the damage by



    /***************************
     * Private Members
     ***************************/
    private AttackComponent[] m_attackComponents;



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

        // The components are cached here so that removal undoes the same ones, even if components
        // change later.
        m_attackComponents = transform.parent.GetComponents<AttackComponent>();

        // Every AttackComponent on the parent receives the boost, not just the first one found.
        foreach (AttackComponent attackComp in m_attackComponents)
        {
            attackComp.BoostBonusDamage(m_modifierAmount);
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
        foreach (AttackComponent attackComp in m_attackComponents)
        {
            // A cached component may have been destroyed since apply, so destroyed entries are
            // skipped.
            if (attackComp != null)
            {
                attackComp.ReduceBonusDamage(m_modifierAmount);
            }
        }
    }
}
