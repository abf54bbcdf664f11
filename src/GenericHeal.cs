using UnityEngine;

/// <summary>
/// Heals target
/// </summary>


public class GenericHeal : InstantEffect
{
    /***************************
	 * Public Members
	 ***************************/
    [Header("Heal Effect")]

    public int m_healAmount;
    //Health to heal
    public bool m_scaleDamageToRoom;
    //Should heal amount scale with room?
    public bool m_excludeHeroes;
    //Should not apply effect to Heroes
    public bool m_excludeEnemies;

    //Should not apply effect to Enemies
    public bool m_charactersOnly = true;
    //Should not target non-characters
    public bool m_alliesOnly = true;
    //Should not target non-allied characters



    public override bool IsBuff()
    {
        return true;
    }

    /******************
     * Purpose: Checks what the effect can can effect
     * 
     * ARGS : void
     * 
     * Returns :
     *      If the effect can effect this target
     *      
     *******************/
    protected override bool CanTarget()
    {
        // Every later check and the heal itself need a HealthComponent, so targets without one are
        // rejected first.
        if (m_target.GetComponent<HealthComponent>() == null)
        {
            return false;
        }

        Character targetCharacter = m_target.GetComponent<Character>();
        if (m_charactersOnly && targetCharacter == null)
        {
            return false;
        }

        if (m_alliesOnly)
        {
            // With m_alliesOnly set, a non-character is rejected here even when m_charactersOnly
            // is false.
            if (targetCharacter == null || !targetCharacter.IsAllied(Game.Get().currentPlayer))
            {
                return false;
            }
        }

        if (m_excludeHeroes && m_target.GetComponent<Hero>() != null)
        {
            return false;
        }

        if (m_excludeEnemies && m_target.GetComponent<Enemy>() != null)
        {
            return false;
        }

        // The base checks run only after all heal-specific filters pass.
        return base.CanTarget();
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
        HealthComponent healthComponent = m_target.GetComponent<HealthComponent>();

        // When scaling is on, the heal amount goes through the same room scaling used for enemy
        // stats.
        if (m_scaleDamageToRoom)
        {
            healthComponent.Heal(RoomBalanceController.Get().ScaleEnemyStat(m_healAmount));
        }
        else
        {
            healthComponent.Heal(m_healAmount);
        }
    }
}
