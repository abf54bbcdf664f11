/*
 * Heals or damages any object with a HealthComponent that collides with this wall, by a fixed
 * amount or a fraction of its max health. Flags let it skip enemies, heroes or neutral objects.
 * Afterwards a surviving object with a Rigidbody2D is pushed away from the wall.
 */
using UnityEngine;

public class HealthWalls : MonoBehaviour 
{
    public enum WallType
    {
        Healing,
        Damage
    }

    public enum AmountType
    {
        PercentageDamage,
        AbsoluteDamage,
    }

    public WallType m_wallType;
    public AmountType m_damageType;
    public float m_percentageDamage;
    public int m_absoluteDamage;
    public float m_pushBackForce;

    public bool m_affectEnemies = true;
    public bool m_affectHeroes = true;
    public bool m_affectNeutral = true;

    void OnCollisionEnter2D(Collision2D collision)
    {
        HealthComponent healthComp = collision.gameObject.GetComponent<HealthComponent>();

        if ( healthComp == null )
            return;

        //check if we need to damage this object type
        if ( m_affectEnemies == false && collision.gameObject.GetComponent<Enemy>() != null )
        {
            return;
        }

        if (m_affectHeroes == false && collision.gameObject.GetComponent<Hero>() != null)
        {
            return;
        }

        // Any object without a Character component counts as neutral here.
        if (m_affectNeutral == false && collision.gameObject.GetComponent<Character>() == null)
        {
            return;
        }

        if ( m_damageType == AmountType.AbsoluteDamage )
        {
            if ( m_wallType == WallType.Healing ) 
            {
                healthComp.Heal( m_absoluteDamage );
            }
            else if( m_wallType == WallType.Damage )
            {
                healthComp.Damage( m_absoluteDamage, gameObject );
            }
        }
        else if ( m_damageType == AmountType.PercentageDamage)
        {
            // m_percentageDamage is a fraction of maxHealth rounded up, so 0.25 of 10 gives
            // ceil(2.5) = 3, and any small positive fraction gives at least 1.
            int healthAmount = Mathf.CeilToInt( m_percentageDamage * healthComp.maxHealth );

            if (m_wallType == WallType.Healing)
            {
                healthComp.Heal( healthAmount );
            }
            else if (m_wallType == WallType.Damage)
            {
                healthComp.Damage( healthAmount, gameObject );
            }
        }

        // The push runs after the health change, so an object the hit has killed is not pushed.
        if (m_pushBackForce > 0f && !healthComp.IsDead() )
        {
            Rigidbody2D otherBody = collision.gameObject.GetComponent<Rigidbody2D>();
            if ( otherBody != null )
            {
                // The direction runs from the wall's pivot to the other object's pivot, not from
                // the contact point.
                Vector3 direction = collision.transform.position - transform.position;
                direction.Normalize();
                // The force is scaled by the body's drag and mass: push 5, drag 2, mass 1.5 gives
                // 15, and a body with zero drag gets no push.
                float force = m_pushBackForce * otherBody.drag * otherBody.mass;
                direction = direction * force;
                otherBody.AddForce( direction );
            }
        }
    }
}
