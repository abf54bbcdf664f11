/*
 * Fills in and plays a level-up card for one hero. LevelUpNotificationSpawner sets the upgrade
 * type and calls LevelUpHero. LevelUpHero falls back to the hero's own upgrade type when none was
 * given. It then fills either the character panel (level, health and strength with equipment
 * bonuses) or the ability panel (localized ability name and next-level description), and plays
 * "LevelUpNotificationIn". UpdateTrainingManager hands control back to the parent spawner, which
 * asks its TrainingManager for the next level-up.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelUpNotificationManager : MonoBehaviour
{
    private string m_activeHero;
    /// <summary>
    /// Set to the hero's stored level minus one, and printed with one added back.
    /// </summary>
    private int m_activeHeroCurrentLevel;
    //===============================================
    // PORTRAIT
    //===============================================

    public Image m_portrait;
    public Image m_portraitGradient;

    //===============================================
    // LEVEL INFO
    //===============================================
    
    // Upgrade Type
    private HeroItem.UpgradeType m_upgradeType;
    
    public SuperTextMesh m_currentLevel;
    public SuperTextMesh m_nextLevel;

    public AudioClip m_levelUpAudio;
    //===============================================
    // CHARACTER LEVEL UP
    //===============================================
    
    [Header("Character Level Up")]
    public GameObject m_characterLevelContainer;
    
    // Health
    public SuperTextMesh m_currentHP;
    public SuperTextMesh m_nextHP;

    public SuperTextMesh m_currentStrength;
    public SuperTextMesh m_nextStrength;

    public GameObject m_HPUpArrow;
    public GameObject m_strengthUpArrow;

    //===============================================
    // ABILITIES
    //===============================================
    
    [Header("Ability Level UP")]
    public GameObject m_abilityLevelContainer;
    public SuperTextMesh m_abilityName;
    public SuperTextMesh m_abilityUpgradeDescription;
    
    //===============================================
    // METHODS
    //===============================================

    public HeroItem.UpgradeType upgradeType
    {
    	get
    	{
    		return m_upgradeType;
    	}
    	set
    	{
    		m_upgradeType	= value;
    	}
    }

    public void LevelUpHero(string heroName)
    {
    	m_activeHero = heroName;
    	InventoryManager inventory = InventoryManager.Get();
    	HeroItem heroItem = inventory.GetItemInfo<HeroItem>(heroName);
    	// This fallback is what lets the spawner pass None.
    	if(m_upgradeType == HeroItem.UpgradeType.None)
    	{
    		m_upgradeType = heroItem.upgradeType;
    	}

    	switch(m_upgradeType)
    	{
    		case HeroItem.UpgradeType.CharacterLevel:
    			DisplayCharacterLevelUp();
    			break;
    		case HeroItem.UpgradeType.ActiveLevel:
    			DisplayAbilityLevelUp();
    			break;
    		case HeroItem.UpgradeType.PassiveLevel:
    			DisplayAbilityLevelUp();
    			break;
            // If the type is still None, nothing is shown and the hero's timeSentToUpgrade is set
            // to 0.
            case HeroItem.UpgradeType.None:
                Debug.LogError("Level Up Notification Manager does not have a valid upgrade type");
                        heroItem.timeSentToUpgrade = 0;
                break;
    	}
    }

    public void PlayLevelUpAudio()
    {
        if(m_levelUpAudio != null)
        {
            AudioManager.PlaySound(m_levelUpAudio, 1);
        }
    }

    public void UpdateTrainingManager()
    {
        // This needs a LevelUpNotificationSpawner somewhere above the card, which holds when the
        // spawner instantiated it under itself.
        LevelUpNotificationSpawner spawner = GetComponentInParent<LevelUpNotificationSpawner>();
        spawner.NextLevelUpFromTrainingManager();
    }

    private void DisplayAbilityLevelUp()
    {
    	gameObject.SetActive(true);
    	m_abilityLevelContainer.SetActive(true);
    	m_characterLevelContainer.SetActive(false);

    	InventoryManager inventory  = InventoryManager.Get();
    	HeroItem heroItem = inventory.GetItemInfo<HeroItem>(m_activeHero);

        string ability = string.Empty;
        string abilityDescription = string.Empty;
        string localizationKey;

    	if(m_upgradeType == HeroItem.UpgradeType.PassiveLevel)
    	{
    		// The stored level is shown as is. For example, passiveAbilityLevel 3 prints 3, and
    		// the description key ends in _LVL3.
    		m_activeHeroCurrentLevel = heroItem.passiveAbilityLevel - 1;
            ability = GetLocalization.GetString("PASSIVEABILITY").ToUpper() + ":\n";
            // Keys are built from the upper-cased hero name. For example, a hero named Mage gives
            // MAGE_PASSIVE_NAME and MAGE_NEXTPASSIVE_LVL3.
            localizationKey = m_activeHero.ToUpper() + "_PASSIVE";
            ability += GetLocalization.GetString(localizationKey + "_NAME");

            localizationKey = m_activeHero.ToUpper() + "_NEXTPASSIVE_LVL" + heroItem.passiveAbilityLevel.ToString();
    		abilityDescription = GetLocalization.GetString(localizationKey);
    	}
    	else if(m_upgradeType == HeroItem.UpgradeType.ActiveLevel)
    	{
    		m_activeHeroCurrentLevel = heroItem.activeAbilityLevel - 1;
            ability = GetLocalization.GetString("ACTIVEABILITY").ToUpper() + ":\n";
            localizationKey = m_activeHero.ToUpper() + "_ACTIVE";
            ability += GetLocalization.GetString(localizationKey + "_NAME");

            localizationKey = m_activeHero.ToUpper() + "_NEXTACTIVE_LVL" + heroItem.activeAbilityLevel.ToString();
            Debug.Log(localizationKey);
    		abilityDescription = GetLocalization.GetString(localizationKey);
    	}

        m_abilityName.Text = ability;
        m_currentLevel.Text = (m_activeHeroCurrentLevel + 1).ToString();
		// The next-level label always reads +1, because one card covers one step.
		m_nextLevel.Text = "+1";
		m_abilityUpgradeDescription.Text = abilityDescription;
		m_portrait.sprite = heroItem.m_heroPrefab.m_portraitImage;
		m_portraitGradient.color = heroItem.m_heroColour;

		GetComponent<Animator>().Play("LevelUpNotificationIn");
    }

    private void DisplayCharacterLevelUp()
    {
    	gameObject.SetActive(true);
    	m_characterLevelContainer.SetActive(true);
    	m_abilityLevelContainer.SetActive(false);

    	InventoryManager inventory  = InventoryManager.Get();
    	HeroItem heroItem = inventory.GetItemInfo<HeroItem>(m_activeHero);

    	// Sum equipment bonuses
        int equipAttackAmount = 0;
        int equipHealthAmount = 0;
        // A filled slot adds the same bonus to both the current and the next value. The bonus
        // therefore cancels out of the shown gain and only raises the totals.
        EquipmentItem equipItemSlot0 = inventory.GetItemInfo<EquipmentItem>(heroItem.equipmentSlot0);
        if (equipItemSlot0 != null)
        {
            equipAttackAmount += equipItemSlot0.itemDamage;
            equipHealthAmount += equipItemSlot0.itemHealth;
        }

        EquipmentItem equipItemSlot1 = inventory.GetItemInfo<EquipmentItem>(heroItem.equipmentSlot1);
        if (equipItemSlot1 != null)
        {
            equipAttackAmount += equipItemSlot1.itemDamage;
            equipHealthAmount += equipItemSlot1.itemHealth;
        }

    	// Example: m_characterLevel 5 gives index 4, so health and attack are read at indices 4
    	// and 5.
    	m_activeHeroCurrentLevel = heroItem.m_characterLevel - 1;
    	HeroBalanceController heroBalance = HeroBalanceController.Get();
    	int currentHP = heroBalance.GetMaxHealth(m_activeHero, m_activeHeroCurrentLevel) + equipHealthAmount;
    	int nextHP = heroBalance.GetMaxHealth(m_activeHero, m_activeHeroCurrentLevel + 1) + equipHealthAmount;

    	int currentStrength = heroBalance.GetMaxAttack(m_activeHero, m_activeHeroCurrentLevel) + equipAttackAmount;
    	int nextStrength = heroBalance.GetMaxAttack(m_activeHero, m_activeHeroCurrentLevel + 1) + equipAttackAmount;

    	m_currentLevel.Text = (m_activeHeroCurrentLevel + 1).ToString();
		m_nextLevel.Text = "+1";

		// The main label shows the total after the level-up, and the +n label shows the gain.
		m_currentHP.Text = nextHP.ToString();
		// Example: health 120 going to 135 prints 135 and +15. Equal values hide the arrow and the
		// gain label.
		if(nextHP == currentHP)
		{
			m_HPUpArrow.SetActive(false);
			m_nextHP.gameObject.SetActive(false);
		}
		else
		{
			m_nextHP.gameObject.SetActive(true);
			m_nextHP.Text = "+" + (nextHP - currentHP).ToString();
		}

		m_currentStrength.Text = nextStrength.ToString();
		if(nextStrength == currentStrength)
		{
			m_strengthUpArrow.SetActive(false);
			m_nextStrength.gameObject.SetActive(false);
		}
		else
		{
			m_nextStrength.gameObject.SetActive(true);
			m_nextStrength.Text = "+" + (nextStrength - currentStrength).ToString();
		}

		m_portrait.sprite = heroItem.m_heroPrefab.m_portraitImage;
		m_portraitGradient.color = heroItem.m_heroColour;

		GetComponent<Animator>().Play("LevelUpNotificationIn");
    }

    public void DisableNotification()
    {
    	gameObject.SetActive(false);
    }
}
