/*
 * Tracks a unit's hit points and runs its damage pipeline. Damage either forwards the hit to
 * redirection targets, or reduces it through ProjectDamageTaken. It fires GameEventResponder
 * triggers before and after the hit, and lowers health through ModifyHealth. It then either calls
 * Kill or starts a short immunity window with a material flash. Heal and HealPercentage also go
 * through ModifyHealth, which clamps to max, shows combat text and notifies health listeners. Kill
 * fires death events, tells the Character's owner, plays sounds and effects, then destroys the
 * GameObject.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;

public class HealthComponent : MonoBehaviour
{
    public class OnHealthModifiedEvent : UnityEvent<int> {}
    public class OnKilledEvent : UnityEvent {}

    /// <summary>
    /// Copied from maxHealth in Start, so later changes to maxHealth leave this as the starting
    /// value.
    /// </summary>
    private int m_originalHealth = 0;
    public int m_maxHealth = 0;
    public bool m_isImmortal = false;
    public float m_hurtFlashDuration = 0.1f;
    [Header("Effects")]
    public MeshRenderer m_hurtTargetMesh;
    public Material m_hurtMaterial;
    public GameObject m_hurtEffectPrefab;
    public GameObject m_deathEffectPrefab;

    // Sound Effects
    [Header("Sound effects")]
    public AudioClip m_deathSoundPrimary;
    public AudioClip[] m_deathSoundSecondary;

    private int m_currentHealth = 0;
    /// <summary>
    /// True only while HurtFlash runs; during that time Damage returns false unless ignoreImmunity
    /// is passed.
    /// </summary>
    private bool m_tempImmunity = false;
    /// <summary>
    /// Fraction removed before the flat subtraction, e.g. 0.25 removes a quarter of each hit.
    /// </summary>
    public float m_damageReductionPerecent = 0.0f;
    public int m_damageSubtraction = 0;

    /// <summary>
    /// When non-empty, this component takes no damage itself and forwards every hit to each entry.
    /// </summary>
    private List<HealthComponent> m_redirectDamage = new List<HealthComponent>();

    private Character m_character = null;
    private InfoNode m_infoNode = null;

    private OnHealthModifiedEvent m_onHealthModified = new OnHealthModifiedEvent();
    private OnKilledEvent m_onKilled = new OnKilledEvent();
    /// <summary>
    /// Read once in Start, so SetInitialDamage only has an effect when called before Start runs.
    /// </summary>
    private int m_initialDamage = 0;

    private GameEventResponder m_eventResponder = null;

    /// <summary>
    /// Created on the first damage and reused, so successive hits add to one text; heals spawn
    /// their own.
    /// </summary>
    private CombatTextAdditive m_combatText = null;

    public int maxHealth
    {
        get { return m_maxHealth; }
        set { m_maxHealth = value; }
    }

    public int currentHealth
    {
        get { return m_currentHealth; }
        set { m_currentHealth = value; }
    }

    // Original max health
    public int originalHealth
    {
        get { return m_originalHealth; }
        set { m_originalHealth = value; }
    }

    private void Awake()
    {
        m_character = GetComponent<Character>();
    }

    private void Start()
    {
        // Example: maxHealth 10 with initial damage 12 gives -2 below, which is raised to 1 so the
        // unit starts alive.
        currentHealth = maxHealth;

        // Initialize some of our health via initial damage, if we have any
        if(m_initialDamage > 0)
        {
            currentHealth -= m_initialDamage;
            if (currentHealth <= 0)
            {
                // Make sure we don't kill ourselves with initial damage
                m_currentHealth = 1;
            }
        }

        originalHealth = maxHealth;

        m_eventResponder = GetComponent<GameEventResponder>();

        if (!m_isImmortal)
        {
            // Only mortal units must have an InfoNode among their children.
            Utility.GetRequiredComponentInChilden<InfoNode>(gameObject, ref m_infoNode);
        }

        // A Character with no configured death sound gets a clip from the shared audio banks
        // instead.
        if (m_deathSoundPrimary == null && m_deathSoundSecondary.Length <= 0)
        {
            Character character = GetComponent<Character>();
            if (character != null)
            {
                // This is from the shared banks, so we'll get it that way
                m_deathSoundPrimary = AudioManager.Get().GetSharedAudioClip("AudioBooksScreamTobehEdit", false);
            }
        }
    }

    public float GetHealthPercentage()
    {
        // Cast to float first so 3 of 12 gives 0.25 rather than integer 0.
        return ((float)m_currentHealth / m_maxHealth);
    }

    public void GiveTemporaryImmunity()
    {
        // The flash runs as a coroutine, which needs an active object; inactive objects get no
        // immunity.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        // An immunity window already running is not restarted or extended.
        if (!m_tempImmunity)
        {
            StartCoroutine(HurtFlash());
        }
    }

    public bool Damage(int damage, GameObject damageSource, bool triggerImmunity = true, bool ignoreImmunity=false)
    {
        // Every target takes the full unreduced damage; the result is true only if every target
        // was killed, since it starts true and is AND-ed.
        if (m_redirectDamage.Count > 0)
        {
            bool wasKilled = true;
            foreach (HealthComponent redirectTo in m_redirectDamage)
            {
                wasKilled &= redirectTo.Damage(damage, damageSource, triggerImmunity, ignoreImmunity);
            }

            return wasKilled;
        }

        GameEventArgs damageDealtArgs = new GameEventArgs();
        damageDealtArgs.Add("source", damageSource);
        damageDealtArgs.Add("target", gameObject);

        // Immortal units report the hit as ignored before any other check, even at zero or
        // negative damage.
        if(m_isImmortal)
        {
            if (m_eventResponder != null)
            {
                m_eventResponder.TriggerEvent(GameEventTrigger.OnDamageIgnored, gameObject, damageDealtArgs);
            }
            return false;
        }

        // Dead units, immune units and non-positive damage are rejected silently, with no ignored
        // event.
        if (IsDead() || (m_tempImmunity && !ignoreImmunity) || (damage <= 0))
        {
            return false;
        }

        if (m_eventResponder != null)
        {
            // Reduction and the immunity re-check run after this trigger, so whatever it changes
            // counts for this hit.
            m_eventResponder.TriggerEvent(GameEventTrigger.BeforeTakingDamage, damageSource, damageDealtArgs);
        }

        int projectedDamageTaken = ProjectDamageTaken(damage);

        // Reductions can bring a hit to 0, e.g. 2 damage with subtraction 3, which counts as
        // ignored.
        if (projectedDamageTaken <= 0 || (m_tempImmunity && !ignoreImmunity))
        {
            if (m_eventResponder != null)
            {
                m_eventResponder.TriggerEvent(GameEventTrigger.OnDamageIgnored, gameObject, damageDealtArgs);
            }
            return false;
        }
        else
        {
            // Listeners from here on see the reduced amount, not the raw damage passed in.
            damageDealtArgs.Add("damage", projectedDamageTaken);
        }

        if (m_eventResponder != null)
        {
            // Lethal when the reduced hit reaches current health: 5 damage against 5 health
            // qualifies.
            if (projectedDamageTaken >= m_currentHealth)
            {
                m_eventResponder.TriggerEvent(GameEventTrigger.BeforeTakingLethalDamage, damageSource, damageDealtArgs);
            }


            // Immunity is checked again after the lethal trigger, so a hit can still be cancelled
            // at this point.
            if (m_tempImmunity && !ignoreImmunity)
            {
                m_eventResponder.TriggerEvent(GameEventTrigger.OnDamageIgnored, gameObject, damageDealtArgs);
                return false;
            }
        }

        ModifyHealth(-projectedDamageTaken);

        if (damageSource != null)
        {
            GameEventResponder damageSourceResponder = damageSource.GetComponent<GameEventResponder>();

            if (damageSourceResponder != null)
            {
                // The attacker's own responder hears OnDamageDealt with the attacker as sender.
                damageSourceResponder.TriggerEvent(GameEventTrigger.OnDamageDealt, damageSource, damageDealtArgs);
            }
        }

        if (m_eventResponder != null)
        {
            m_eventResponder.TriggerEvent(GameEventTrigger.OnDamageTaken, gameObject, damageDealtArgs);
        }

        if(m_hurtEffectPrefab != null)
        {
            // The hurt effect is parented to this unit, so it moves with it.
            Instantiate(m_hurtEffectPrefab, transform, false);
        }

        if(IsDead())
        {
            // Kill destroys this GameObject, so immunity is never started for a killing hit.
            Kill(damageDealtArgs);
            return true;
        }
        else if(triggerImmunity)
        {
            GiveTemporaryImmunity();
        }

        return false;
    }

    public void Heal(int heal)
    {
        ModifyHealth(heal);
    }

    public void HealPercentage(float healPercent)
    {
        // Floors the amount: maxHealth 20 at 0.25 heals 5, and at 0.01 heals 0, which ModifyHealth
        // skips.
        ModifyHealth(Mathf.FloorToInt(m_maxHealth * healPercent));
    }

    public void SetInitialDamage(int initialDamage)
    {
        m_initialDamage = initialDamage;
    }

    public void ModifyHealth(int health)
    {
        if (m_isImmortal)
        {
            return;
        }

        // Zero changes produce no combat text and no health-modified event.
        if (health == 0)
        {
            return;
        }

        currentHealth = currentHealth + health;

        // Only the upper bound is clamped; health may go negative, and IsDead treats anything <= 0
        // as dead.
        if (currentHealth > maxHealth)
        {
            currentHealth = maxHealth;
        }

        ShowCombatText(health);

        // Listeners receive the requested change, not the clamped one: at 9 of 10, healing 5
        // reports 5.
        m_onHealthModified.Invoke(health);
    }
    private void ShowCombatText(int healthChange)
    {
        if (!Game.Get().isCombatTextEnabled)
        {
            return;
        }
        // Negative changes accumulate on one shared text; each heal gets a fresh instance.
        if (healthChange < 0)
        {
            if (m_combatText == null)
            {
                CombatTextAdditive prefab = Resources.Load<CombatTextAdditive>("CombatText");
                m_combatText = Instantiate(prefab, transform);
                m_combatText.parentCharacter = gameObject;
            }
            if (currentHealth <= 0)
            {
                // The flag is true when this change left health at zero or below.
                m_combatText.IncreaseDamageCombatText(healthChange, true);
            }
            else
            {
                m_combatText.IncreaseDamageCombatText(healthChange, false);
            }
        }
        else
        {
            CombatTextAdditive prefab = Resources.Load<CombatTextAdditive>("CombatText");
            CombatTextAdditive healingCombatText = Instantiate(prefab, transform);
            healingCombatText.parentCharacter = gameObject;
            // Heal text is shifted 0.2 right and up from the prefab's local position.
            healingCombatText.transform.localPosition = healingCombatText.transform.localPosition + new Vector3(0.2f, 0.2f, 0);
            healingCombatText.IncreaseDamageCombatText(healthChange, true);
        }
    }

    public void ClearCombatText()
    {
        if (m_combatText != null)
        {
            Destroy(m_combatText.gameObject);
        }
    }

    public void BoostDamageReductionPercent(float amount)
    {
        // These adjustments feed ProjectDamageTaken; reducing by the same amount undoes a boost.
        m_damageReductionPerecent += amount;
    }

    public void ReduceDamageReductionPercent(float amount)
    {
        m_damageReductionPerecent -= amount;
    }

    public void BoostDamageSubtraction(int amount)
    {
        m_damageSubtraction += amount;
    }

    public void ReduceDamageSubtraction(int amount)
    {
        m_damageSubtraction -= amount;
    }

    public void Kill()
    {
        Kill(null);
    }

	//! Immediate kill with a args specifying the source.
    public void Kill(GameEventArgs args)
    {
		// Callers without args still get a fresh args object carrying the target.
		if (args == null)
		{
            args = new GameEventArgs();
		}

        // An existing "target" entry, such as one set by Damage, is kept.
        if (!args.ContainsKey("target"))
        {
            args.Add("target", gameObject);
        }

		//  Trigger death events FIRST
		if (m_eventResponder != null)
        {
            // Death events fire while health and the object are still intact, so listeners can
            // still read them.
            m_eventResponder.TriggerEvent(GameEventTrigger.OnDeath, gameObject, args);
        }
        if (gameObject.GetComponent<Hero>() != null)
        {
            // Heroes additionally announce their death game-wide.
            GameEventBroadcaster.Broadcast(GameEventTrigger.OnHeroDeath, gameObject, args);
        }

        // Health is zeroed here as well, so a direct Kill at positive health still leaves the unit
        // dead.
        currentHealth = 0;
        if (m_character != null)
        {
            m_character.owner.CharacterKilled(m_character);
        }

        m_onKilled.Invoke();

        // Play the audio and VFX
        if (m_deathSoundPrimary != null)
        {
            AudioManager.PlaySound(m_deathSoundPrimary);
        }

        if(m_deathSoundSecondary.Length > 0)
        {
            // The integer overload of Random.Range excludes its upper bound, so any index of the
            // array can be picked.
            AudioClip clip = m_deathSoundSecondary[UnityEngine.Random.Range(0, m_deathSoundSecondary.Length)];
            AudioManager.PlaySound(clip);
        }

        if (m_character != null)
        {
            if (m_deathEffectPrefab != null)
            {
                // The prefab's own position acts as an offset from the character. The effect is
                // parented to the room so it outlives this object, and it is scaled by this
                // object's x scale.
                Vector3 position = m_character.transform.position + m_deathEffectPrefab.transform.position;
                Quaternion rotation = m_deathEffectPrefab.transform.rotation;
                var deathEffect = Instantiate(m_deathEffectPrefab, position, rotation, Room.Get().transform);
                deathEffect.transform.localScale = deathEffect.transform.localScale * transform.localScale.x;
            }

            // Camera shake and the brief freeze happen only for the human player's characters.
            if (m_character.owner == Game.Get().humanPlayer)
            {
                Camera.main.GetComponentInParent<CameraAnimations>().InvokeCameraShake(1.5f);
                Game.Get().FreezeForSeconds(0.15f, Game.GetFreezeMethod());
            }
        }

        if (m_combatText != null)
        {
            // The combat text is moved to this object's parent so Destroy below does not take it
            // with it.
            m_combatText.transform.parent = transform.parent;
        }
        Destroy(gameObject);
    }

    public bool IsDead()
    {
        // Immortal units are never dead, whatever their health.
        return (m_currentHealth <= 0 && !m_isImmortal);
    }
    
    public bool IsFullHealth()
    {
        return (currentHealth >= m_maxHealth || m_isImmortal);
    }

    /// <summary>
    /// Sets immunity, swaps the mesh to the hurt material for m_hurtFlashDuration seconds, then
    /// restores the original material and clears immunity.
    /// </summary>
    IEnumerator HurtFlash()
    {
        m_tempImmunity = true;
        Material originalMaterial = null;
        if(m_hurtTargetMesh != null)
        {
            originalMaterial = m_hurtTargetMesh.material;
            if(m_hurtMaterial != null)
            {
                m_hurtTargetMesh.material = m_hurtMaterial;
            }
        }
        yield return new WaitForSeconds(m_hurtFlashDuration);
        if(m_hurtTargetMesh != null)
        {
            m_hurtTargetMesh.material = originalMaterial;
        }
        m_tempImmunity = false;
    }

    //----Event handling

    public void AddOnHealthModifiedAction(UnityAction<int> action)
    {
        m_onHealthModified.AddListener(action);
    }

    public void RemoveOnHealthModifiedAction(UnityAction<int> action)
    {
        m_onHealthModified.RemoveListener(action);
    }

    public void AddOnKilledAction(UnityAction action)
    {
        m_onKilled.AddListener(action);
    }

    public void RemoveOnKilledAction(UnityAction action)
    {
        m_onKilled.RemoveListener(action);
    }

    //----Sets modifier prevents health from being modified
    public void SetIsImmortal(bool isImmortal)
    {
        // While immortal, ModifyHealth ignores changes, Damage reports every hit as ignored and
        // IsDead stays false.
        m_isImmortal = isImmortal;
    }

    //----These are currently used for gear, to allow new gear to boost damage reduction or damage subtraction
    public int ProjectDamageTaken(int damageDealt)
    {
        // Example: 10 damage, reduction 0.25 and subtraction 2 gives ceil(7.5) = 8, then 8 − 2 =
        // 6. The Max keeps the result at 0 or above.
        int projectedDamageTaken = Mathf.CeilToInt(damageDealt * (1f-m_damageReductionPerecent));
        projectedDamageTaken = Mathf.Max(0, projectedDamageTaken - m_damageSubtraction);

        return projectedDamageTaken;
    }

    //---Damage Redirection allows abilities to redirect damaged dealt to the owner to another object
    public void AddDamageRedirection(HealthComponent redirectTo)
    {
        // Only a direct self-entry is refused here.
        if(redirectTo == this)
        {
            Debug.LogError("You can't make a health component redirect damage to itself - that would create a stack overflow!");
            return;
        }

        m_redirectDamage.Add(redirectTo);
    }

    public void RemoveDamageRedirection(HealthComponent redirectTo)
    {
        // Absent targets are ignored.
        if (m_redirectDamage.Contains(redirectTo))
        {
            m_redirectDamage.Remove(redirectTo);
        }
    }
}
