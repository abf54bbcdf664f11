using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Damages the target on the poison tigger event
/// </summary>

public class PoisonEffect : PermanentEffect
{
    /***************************
     * Public Members
     ***************************/
    [Header("Poison Effect")]
    public int m_damage;
    /// <summary>
    /// When set, the damage is always room-scaled. It is also scaled when the poison came from an
    /// enemy-owned creator.
    /// </summary>
    public bool m_scaleDamageToRoom;
    public GameEventTrigger m_poisonTrigger; //Event to wait for before applying the damage

    public bool m_excludeHeroes;
    //Should not apply effect to Heroes
    public bool m_excludeEnemies;
    //Should not apply effect to Enemies
    public Vector3 m_scaleMax;
    //Scale of the target when max poisoned
    private Transform m_scaleTarget;
    //Target to effect the scale of
    private Vector3 m_originalScale;
    //Scale of the target before poisoned

    public bool m_charactersOnly = true; //Should not target non-characters

    public Color m_darkTint = Color.grey;
    public Color m_lightTint = Color.green;
    public float m_colourPulseFrequency = 3;
    public float m_scalePulseFrequency = 1.5f;
    /// <summary>
    /// These are the materials that Update tints. They are filled once when the effect is applied.
    /// </summary>
    private List<Material> m_materials = new List<Material>();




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
        // Poison damage needs a HealthComponent, so targets without one are rejected first.
        if (m_target.GetComponent<HealthComponent>() == null)
        {
            return false;
        }

        Character targetCharacter = m_target.GetComponent<Character>();
        if (m_charactersOnly && targetCharacter == null)
        {
            return false;
        }

        if (m_excludeHeroes && m_target.GetComponent<Hero>() != null)
        {
            return false;
        }


        if (m_excludeEnemies && m_target.GetComponent<Enemy>() != null)
        {
            return false;
        }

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
        //Store the scale to target
        FaceMoveDirection directionComp = m_target.GetComponent<FaceMoveDirection>();
        // Only targets with FaceMoveDirection get the scale pulse. Otherwise m_scaleTarget stays
        // null and Update skips scaling.
        if (directionComp != null)
        {
            m_scaleTarget = directionComp.GetRotationTarget();
            m_originalScale = m_scaleTarget.localScale;
        }

        //Start listening for the poison trigger event
        GameEventBroadcaster.StartListening(m_poisonTrigger, OnPoisonTrigger);

        // Accessing renderer.material gives each renderer its own material instance, so tinting
        // here does not recolour other objects that share the material.
        MeshRenderer[] renderers = m_target.GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer renderer in renderers)
        {
            // only tint materials that are white
            if (renderer.material.HasProperty("_Color") && renderer.material.color == Color.white)
            {
                m_materials.Add(renderer.material);
            }
        }
    }

    /// <summary>
    /// Both pulses run every frame while the effect exists. They are based on Time.time, so every
    /// poisoned target pulses in sync.
    /// </summary>
    private void Update()
    {
        // bounce back and forth between the dark tint and the light tint at a set speed

        float t = (Mathf.Sin(Time.time * m_colourPulseFrequency) + 1) * 0.5f;
        // Here t ranges from 0 to 1, so the colour sweeps the full range between the dark and
        // light tints. With frequency 3, one full cycle takes about 2.09 seconds.
        Color newColor = Color.Lerp(m_darkTint, m_lightTint, t);
        foreach (Material m in m_materials)
        {
            m.color = newColor;
        }

        if (m_scaleTarget != null)
        {

            float n = (Mathf.Sin(Time.time * m_scalePulseFrequency) + 1) * 0.5f;
            // The scale oscillates between the original scale and m_scaleMax. With frequency 1.5,
            // one cycle takes about 4.19 seconds.
            m_scaleTarget.localScale = Vector3.Lerp(m_originalScale, m_scaleMax, n);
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
        //Target back to normal scale
        if (m_scaleTarget != null)
        {
            m_scaleTarget.localScale = m_originalScale;
        }

        // The tinted materials were white when they were taken, so they go back to white.
        foreach (Material m in m_materials)
        {
            m.color = Color.white;
        }

        //Stop listening for the poison trigger event
        GameEventBroadcaster.StopListening(m_poisonTrigger, OnPoisonTrigger);
    }

    /******************
     * Purpose: Event call back when the poison event has fired 
     * 
     * ARGS:
     *      GameObject source - Source that triggered the event
     *      GameEventArgs args - Arguments associated with the event
     *      
     * Returns : Void
     *      
     *******************/
    private void OnPoisonTrigger(GameObject source, GameEventArgs args)
    {
        // The listener is registered in OnApplyEffect and removed in OnRemoveEffect, so damage is
        // only dealt between those two calls.
        int damage = m_damage;
        bool isCreatorEnemy = false;

        GameObject creator = null;


        // m_source's parent must exist when m_source is set. The creator of the spawnable is
        // credited as the damage dealer.
        if (m_source != null)
        {
            //What got the attack
            Spawnable attackSpawnable = m_source.transform.parent.GetComponent<Spawnable>();
            if (attackSpawnable != null)
            {
                creator = attackSpawnable.GetCreator();
                if (creator != null)
                {
                    Character attackerCharacter = creator.GetComponent<Character>();
                    // Poison from an enemy-owned creator is room-scaled.
                    if (attackerCharacter != null && attackerCharacter.owner == Game.Get().enemyPlayer)
                    {
                        isCreatorEnemy = true;
                    }
                }
            }


        }
        if (m_scaleDamageToRoom || isCreatorEnemy)
        {
            damage = RoomBalanceController.Get().ScaleEnemyStat(m_damage);
        }

        // The target may have lost its HealthComponent since apply, so the component is looked up
        // again on each tick.
        HealthComponent health = m_target.GetComponent<HealthComponent>();
        if (health != null)
        {
            health.Damage(damage, creator);
        }

    }
}
