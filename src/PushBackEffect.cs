using UnityEngine;

/// <summary>
/// Pushes target back from source
/// </summary>


public class PushBackEffect : InstantEffect
{
    /***************************
     * Public Members
     ***************************/
    public float m_force;
    //Force to push back with
    public bool m_excludeHeroes;
    //Should not apply effect to Heroes



    public override bool IsBuff()
    {
        return false;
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
        // A target without a Rigidbody2D cannot receive a force, so it is never a valid target.
        if (m_target.GetComponent<Rigidbody2D>() == null)
        {
            return false;
        }

        return base.CanTarget();
    }

    /******************
     * Purpose: Applies the push-back force to the target, away from the source
     * 
     * ARGS : Void
     *      
     * Returns : void
     *      
     *******************/
    protected override void OnApplyEffect()
    {
        // Heroes are skipped here at apply time rather than in CanTarget, so they still count as
        // valid targets.
        if (m_excludeHeroes && m_target.GetComponent<Hero>() != null)
        {
            return;
        }

        Rigidbody2D rB = m_target.GetComponent<Rigidbody2D>();
        if (rB != null)
        {
            // The direction runs from the source to the target. If both share a position, it is
            // zero and no force is applied.
            Vector3 direction = m_target.transform.position - m_source.transform.position;
            direction.Normalize();
            // After normalizing, the vector's length equals m_force, so the push does not depend
            // on distance.
            direction *= m_force;
            rB.AddForce(direction);
        }
    }
}
