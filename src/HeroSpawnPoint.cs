/*
 * One-shot spawner that, at Start, creates a hero from a party, or from an override prefab, at
 * this position. It sets the hero's owner, readiness and starting damage, broadcasts OnHeroSpawned
 * with the hero under "hero", and then destroys itself. Awake removes an editor-only child, and
 * OnValidate labels a child TextMesh with the party index.
 */
using UnityEngine;

[SelectionBase]
public class HeroSpawnPoint : MonoBehaviour
{
    public int m_partyMemberIndex;
    public HeroParty m_party;
    [Tooltip("Leave blank to pick the hero from the selected party or drag a prefab here to ovride the party member for this spawner")]
    public Hero m_heroPrefab;
    public int m_initialDamage;
    public bool m_startReady = true;
    public float m_scaleMultiplier = 1f;

    [Header("Ability Overrides: -1 to load from HeroItem")]
    public int m_activeLevelOverride = -1;
    public int m_passiveLevelOverride = -1;


	// Use this for initialization
	void Awake() 
    {
        // FindChild only searches direct children by name.
        Transform editorTransform = transform.FindChild( "EditorVisual");
        if ( editorTransform != null )
        {
            Destroy( editorTransform.gameObject);
        }
	}
	
	void Start() 
    {
        if ( m_party == null )
        {
            // With no party assigned, the party comes from the object PlayerInfo.Get() returns.
            m_party = PlayerInfo.Get().GetComponent<HeroParty>();

            if ( m_party == null )
            {
                Debug.LogError( "No HeroParty was assigned to spawn point " + gameObject.name + " and the humanPlayer assigned in game has no HeroParty to auto select" );
                // On this failure the spawn point is left in the scene.
                return;
            }
        }


        Hero ourHero = null;
        if ( m_heroPrefab != null )
        {
            ourHero = m_party.CreateHero( m_heroPrefab, m_partyMemberIndex, m_activeLevelOverride, m_passiveLevelOverride );
        }
        else
        {
            ourHero = m_party.CreateHero( m_partyMemberIndex, m_activeLevelOverride, m_passiveLevelOverride );
        }
        
        if ( ourHero == null )
        {
            // If no hero could be created, the spawn point is removed without spawning.
            Destroy( gameObject );
            return;
        }
        
        ourHero.transform.position = transform.position;
        ourHero.transform.rotation = transform.rotation;
        // The multiplier scales the prefab's own scale rather than replacing it.
        ourHero.transform.localScale = ourHero.transform.localScale * m_scaleMultiplier;
        
        
        Character character = ourHero.GetComponent<Character>();
        // The hero is owned by the Player component on the party's object.
        character.owner = m_party.GetComponent<Player>();

        if ( m_startReady == false )
        {
            character.StartExhausted();
        }

        // Zero or negative values leave the hero at full health.
        if (m_initialDamage > 0)
        {
            HealthComponent hp = ourHero.GetComponent<HealthComponent>();
            hp.SetInitialDamage(m_initialDamage);
        }

        GameEventArgs args = new GameEventArgs();
        args.Add( "hero", ourHero );
        GameEventBroadcaster.Broadcast(GameEventTrigger.OnHeroSpawned, gameObject, args );
        
        Destroy( gameObject );


	}

    
	void Update () 
    {
	
	}

    void OnValidate()
    {
        TextMesh textMesh = GetComponentInChildren<TextMesh>();
        // A TextMesh child is required, or this throws when values change in the editor.
        textMesh.text = m_partyMemberIndex.ToString();
    }
}
