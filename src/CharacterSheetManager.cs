/*
 * Drives a hero detail screen. It builds a list of owned heroes sorted by level, lets the player
 * step through that list, and fills in text, portrait, equipment icons, level pips and stat totals
 * for the selected hero. LoadCharacterSheet() is the hub: it first strips the listeners from the
 * seven buttons it wires, then refreshes each panel. It then rewires the level, passive and active
 * buttons so that they either start a priced upgrade or, while the hero is training, open the
 * training screen with no upgrade chosen. Costs come from UpgradeBalanceController, stats come
 * from HeroBalanceController, and the gold count from InventoryManager decides which purchase
 * buttons pulse. m_activeCharacter and m_characterSheetsIndex hold the shared selection that every
 * refresh and button lambda reads, so a sheet must be loaded before the purchase-bar animation
 * runs with the tutorial off.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;
using System;

public class CharacterSheetManager : MonoBehaviour
{
    /// <summary>
    /// Prefab instantiated under this object's grandparent each time an upgrade is refused for lack
    /// of gold; nothing here destroys the copies.
    /// </summary>
    public GameObject m_insufficientCoinsNotification;
    [System.Serializable]
    public struct CharacterSheetInformation
    {
        public string characterClassName;
    }
    public enum UpgradeType {CharacterLevel, PassiveAbility, ActiveAbility};

    [Header("Other UI Menus")]
    public GameObject m_upgradeLog;
    public GameObject m_characterSelectList;
    public GameObject m_trainingScreen;
    public TrainingManager m_trainingManager;
    public BuyCharacterManager m_buyCharacterManager;
    
    [Header("Character Name/Portrait and EquipmentItems")]
    public GameObject m_heroName;
    public GameObject m_heroPortrait;
    public GameObject m_heroPortraitGradient;
    public GameObject m_item0;
    public GameObject m_item1;

    [Header("Character Stat Information")]
    public GameObject m_characterLevel;
    public GameObject m_nextCharacterLevel;
    public GameObject m_nextLevelUnlockCost;
    public GameObject m_nextLevelExtraStrength;
    public GameObject m_nextLevelExtraHealth;
    public GameObject m_currentStrength;
    public GameObject m_currentHealth;
    public GameObject m_levelUpButton;
    public GameObject m_levelUpBacking;
    public GameObject m_levelUpButtonIcons;
    public GameObject m_levelUpToTrainingButton;
    public GameObject m_inTrainingNotification;
    public GameObject m_trainingTimeRemaining;

    [Header("Passive Ability Information")]
    public GameObject m_passiveName;
    public GameObject m_passiveText;
    public GameObject m_passiveLevel;
    public GameObject m_passivePips;
    public GameObject m_passiveNextLevel;
    public GameObject m_passiveNextLevelCost;
    public GameObject m_passiveAbilityButton;
    public GameObject m_passiveInfoButton;
    public GameObject m_passiveButtonIcons;
    public GameObject m_passiveButtonToTrainingMessage;
    public GameObject m_passiveNextLevelDescription;

    [Header("Active Ability Information")]
    public GameObject m_activeName;
    public GameObject m_activeText;
    public GameObject m_activeLevel;
    public GameObject m_activePips;
    public GameObject m_activeNextLevel;
    public GameObject m_activeNextLevelCost;
    public GameObject m_activeAbilityButton;
    public GameObject m_activeInfoButton;
    public GameObject m_activeButtonIcons;
    public GameObject m_activeButtonToTrainingMessage;
    public GameObject m_activeNextLevelDescription;

    public Color32 m_positiveColor;
    public Color32 m_negativeColor;
    public Color32 m_zeroColor;

    /// <summary>
    /// Set at the start of every LoadCharacterSheet() call and read by SetPurchaseBarAnimation, so
    /// that method needs a sheet loaded first.
    /// </summary>
    private InventoryManager invManager;
    private bool m_tutorialIsActive = false;
    /// <summary>
    /// Owned heroes only (currentAmount &gt; 0), ordered by SortHeroesListByLevel; the browse
    /// methods index into this list.
    /// </summary>
    List<HeroItem> m_characterSheets;
    HeroItem m_activeCharacter;
    /// <summary>
    /// Position of m_activeCharacter in m_characterSheets, kept in step with it by both index- and
    /// name-based loads so next/previous can wrap.
    /// </summary>
    int m_characterSheetsIndex;

    public HeroItem activeCharacter {get{return m_activeCharacter;}}
    /// <summary>
    /// Setting this immediately re-runs the purchase-bar logic: true silences all three buttons,
    /// while false needs a loaded hero because SetPurchaseBarAnimation reads m_activeCharacter and
    /// invManager.
    /// </summary>
    public bool SetTutorialState { set { m_tutorialIsActive = value; SetPurchaseBarAnimation(); } }

    void Awake()
    {
        GetListOfHeroes();
    }

    /// <summary>
    /// Rebuilds the list from scratch each call, skipping null entries and heroes the player owns
    /// none of, then sorts it.
    /// </summary>
    void GetListOfHeroes()
    {
        InventoryManager invMan = InventoryManager.Get();
        m_characterSheets = new List<HeroItem>();
        List<HeroItem> i_sheets = invMan.GetAllItemsOfType<HeroItem>();
        foreach(HeroItem i in i_sheets)
        {
            if(i != null)
            {
                if(i.currentAmount > 0)
                {
                    m_characterSheets.Add(i);
                }
            }
        }

        m_characterSheets = SortHeroesListByLevel(m_characterSheets);
    }

    /// <summary>
    /// Sorts in place and returns the same list. The order is highest m_characterLevel first, with
    /// ties broken by name ascending. For example, levels 5, 3, 5 named B, A, A sort as A(5), B(5),
    /// A(3). The zero-amount branches put unowned heroes last, though GetListOfHeroes has already
    /// filtered them out.
    /// </summary>
    List<HeroItem> SortHeroesListByLevel(List<HeroItem> herosList)
    {
        herosList.Sort((x,y) =>
        {
            if(x.currentAmount == 0) { return 1;}
            if(y.currentAmount == 0) { return -1;}
            if(y.m_characterLevel.CompareTo(x.m_characterLevel) == 0)
            {
                return x.name.CompareTo(y.name);
            }
            else{ return y.m_characterLevel.CompareTo(x.m_characterLevel);}
        } );

        return herosList;
    }

    public void SetTrainingTimeRemaining(int endTime)
    {
        if(m_trainingTimeRemaining != null)
        {
            // Only the target is updated here; whether the countdown is enabled or visible is
            // decided by SetTrainingStatus(bool).
            m_trainingTimeRemaining.GetComponent<CountDownToFinishTraining>().targetTime = endTime;
        }
    }

    public void ViewCharacterModel()
    {
        // Hands the selected hero to the model viewer, then hides this sheet's parent so the
        // viewer is what remains shown.
        m_buyCharacterManager.SetHero(m_activeCharacter);
        transform.parent.gameObject.SetActive(false);
    }

    /// <summary>
    /// Linear search by hero name. When no hero matches, the selection and the screen stay as they
    /// were and nothing is logged.
    /// </summary>
    public void LoadCharacterSheet(string inputClassName)
    {
        int index = 0;

        if(m_characterSheets == null)
        {
            // Lets a caller open a sheet by name even if the hero list has not been built yet.
            GetListOfHeroes();
        }

        foreach(HeroItem i in m_characterSheets)
        {
            if(i.name == inputClassName)
            {
                m_activeCharacter = i;
                m_characterSheetsIndex = index;
                LoadCharacterSheet();
                return;
            }
            index ++;
        }
    }

    /// <summary>
    /// Only the upper bound is checked, so callers must pass an index of 0 or more; an out-of-range
    /// index logs and leaves the current selection untouched.
    /// </summary>
    public void LoadCharacterSheet(int index)
    {
        if(index >= m_characterSheets.Count)
        {
            Debug.LogError("Trying to load character sheet index > character sheet list size");
            return;
        }

        m_activeCharacter = m_characterSheets[index];
        m_characterSheetsIndex = index;
        LoadCharacterSheet();
    }

    /// <summary>
    /// Moves forward with wrap-around: with 4 heroes, index 3 goes to 0 and index 1 goes to 2. A
    /// selection without a name restarts at the first hero.
    /// </summary>
    public void LoadNextCharacter()
    {
        if(m_activeCharacter.name == null)
        {
            LoadCharacterSheet(0);
        }
        else if(m_characterSheetsIndex + 1 >= m_characterSheets.Count)
        {
            LoadCharacterSheet(0);
        }
        else
        {
            LoadCharacterSheet(m_characterSheetsIndex + 1);
        }
    }

    /// <summary>
    /// Moves backward with wrap-around: with 4 heroes, index 0 goes to Count - 1 = 3, otherwise the
    /// index drops by one. The index-zero case is tested before the null-name case.
    /// </summary>
    public void LoadPreviousCharacter()
    {
        if(m_characterSheetsIndex == 0)
        {
            LoadCharacterSheet(m_characterSheets.Count - 1);
        }
        else if(m_activeCharacter.name == null)
        {
            LoadCharacterSheet(0);
        }
        else
        {
            LoadCharacterSheet(m_characterSheetsIndex - 1);
        }
    }

    /// <summary>
    /// Opens the training screen for one upgrade kind after a gold check. Each kind prices its own
    /// counter through the same balance call, using heroLevel for Stats and the matching ability
    /// level for Passive and Active. UpgradeType.None (used while the hero trains) costs 0, so it
    /// passes the gold check for any non-negative gold count.
    /// </summary>
    public void UpgradeCharacter(HeroItem.UpgradeType upgradeType)
    {
        Debug.Log("Opening Upgrade Menu");
        InventoryManager invMan = InventoryManager.Get();
        UpgradeBalanceController upCon = UpgradeBalanceController.Get();
        int coinCost;
        if(upgradeType == HeroItem.UpgradeType.CharacterLevel)
        {
            coinCost = upCon.GetLevelCost("Stats", m_activeCharacter.heroLevel, m_activeCharacter.name);
        }
        else if(upgradeType == HeroItem.UpgradeType.PassiveLevel)
        {
            coinCost = upCon.GetLevelCost("Passive", m_activeCharacter.passiveAbilityLevel, m_activeCharacter.name);
        }
        else if(upgradeType == HeroItem.UpgradeType.ActiveLevel)
        {
            coinCost = upCon.GetLevelCost("Active", m_activeCharacter.activeAbilityLevel, m_activeCharacter.name);
        }
        else
        {
            coinCost = 0;
        }

        int currentCoins = invMan.GetItemCount("Gold");
        if(currentCoins < coinCost)
        {
            Debug.LogError("Insufficient funds");
            // Parented two levels up so the notice can sit outside this sheet's own hierarchy; the
            // method returns without touching the training screen.
            Instantiate(m_insufficientCoinsNotification, transform.parent.parent);
            return;
        }
            
        m_trainingScreen.SetActive(true);
        m_trainingScreen.GetComponent<Animator>().Play("TrainingMenuIn");
        GameEventBroadcaster.Broadcast(GameEventTrigger.OnTrainingMenuOpened, gameObject, null);
        m_trainingManager.SetTrainingMenuStatus(true);

        // With UpgradeType.None none of these branches runs, so the training manager keeps
        // whatever upgradeType it last had.
        if(upgradeType == HeroItem.UpgradeType.CharacterLevel)
        {
            m_trainingManager.upgradeType = HeroItem.UpgradeType.CharacterLevel;
        }
        else if(upgradeType == HeroItem.UpgradeType.PassiveLevel)
        {
            m_trainingManager.upgradeType = HeroItem.UpgradeType.PassiveLevel;
        }
        else if(upgradeType == HeroItem.UpgradeType.ActiveLevel)
        {
            m_trainingManager.upgradeType = HeroItem.UpgradeType.ActiveLevel;
        }
        // Runs after upgradeType is assigned, since both calls come after that step.
        m_trainingManager.SetTrainingMenuInstruction();
        m_trainingManager.SetTrainingSlots();
    }

    /// <summary>
    /// Refreshes the whole sheet for m_activeCharacter.
    /// </summary>
    public void LoadCharacterSheet()
    {
        // Must come first: every later Set... call adds listeners with AddListener, so skipping
        // this would make each click fire once for every previous load.
        ClearButtonListeners();

        invManager = InventoryManager.Get();
        // With no hero selected, the sheet hides itself and reopens the hero select list instead
        // of drawing empty data.
        if(m_activeCharacter == null)
        {
            Debug.LogError("Active Character not set, shutting down character sheet");
            m_characterSelectList.SetActive(true);
            gameObject.SetActive(false);
            return;
        }
        SetCoinCosts();
        SetStats();
        SetClassName();
        SetPortrait();
        SetAbilityNames();
        // Runs before the ability levels and before the purchase-bar animation. In training mode
        // it silences the buttons, and SetPurchaseBarAnimation then leaves them alone when
        // m_timeSentToUpgrade is positive.
        SetTrainingStatus();
        SetPassiveAbilityLevel();
        SetActiveAbilityLevel();
        SetPassiveAbilityText();
        SetActiveAbilityText();
        SetUpgradeInfoLogButtons();
        // The same pip routine serves both bars; only the target object and the level differ.
        SetPips(m_activePips, m_activeCharacter.activeAbilityLevel);
        SetPips(m_passivePips, m_activeCharacter.passiveAbilityLevel);
        SetPurchaseBarAnimation();

        SetEquipmentImages(m_activeCharacter.equipmentSlot0, 0);
        SetEquipmentImages(m_activeCharacter.equipmentSlot1, 1);
        
        // Other systems receive the hero prefab under the key "hero" once every panel has been
        // refreshed.
        GameEventArgs args = new GameEventArgs();
        args.Add("hero", m_activeCharacter.m_heroPrefab);
        GameEventBroadcaster.Broadcast(GameEventTrigger.OnCharacterSheetLoaded, gameObject, args);
    }

    /// <summary>
    /// Fills the three cost labels with the prices of the next step. "n0" means no decimals plus
    /// the current culture's group separator, so 12500 reads "12,500" where the culture groups with
    /// commas.
    /// </summary>
    void SetCoinCosts()
    {
        if(m_activeCharacter == null) { return; }
        UpgradeBalanceController upCon = UpgradeBalanceController.Get();
        int aCost = upCon.GetLevelCost("Active", m_activeCharacter.activeAbilityLevel, m_activeCharacter.name);
        int pCost = upCon.GetLevelCost("Passive", m_activeCharacter.passiveAbilityLevel, m_activeCharacter.name);
        int statCost = upCon.GetLevelCost("Stats", m_activeCharacter.heroLevel, m_activeCharacter.name);

        TextMeshProUGUI coinCostBar = m_activeNextLevelCost.GetComponent<TextMeshProUGUI>();
        coinCostBar.text = aCost.ToString("n0");

        TextMeshProUGUI passiveCoinCostBar = m_passiveNextLevelCost.GetComponent<TextMeshProUGUI>();
        passiveCoinCostBar.text = pCost.ToString("n0");

        TextMeshProUGUI levelCostBar = m_nextLevelUnlockCost.GetComponent<TextMeshProUGUI>();
        levelCostBar.text = statCost.ToString("n0");
    }

    /// <summary>
    /// Cross-fades all three purchase buttons to the "Waiting" state over half a second. Passing
    /// false does not simply unsilence: it re-runs SetPurchaseBarAnimation, which silences again
    /// while the tutorial is active.
    /// </summary>
    public void SilencePurchaseBarAnimations(bool silence)
    {
        Animator aButtonAnimator = m_activeAbilityButton.GetComponent<Animator>();
        Animator pButtonAnimator = m_passiveAbilityButton.GetComponent<Animator>();
        Animator lvlButtonAnimator = m_levelUpBacking.GetComponent<Animator>();
        if(silence)
        {
            aButtonAnimator.CrossFade("Waiting", 0.5f);
            pButtonAnimator.CrossFade("Waiting", 0.5f);
            lvlButtonAnimator.CrossFade("Waiting", 0.5f);
        }
        else
        {
            SetPurchaseBarAnimation();
        }
    }

    /// <summary>
    /// Pulses each purchase button whose next step the player can afford with current gold. For
    /// example, with 500 gold and costs of 300 (active), 800 (passive) and 500 (stats), the active
    /// and level buttons pulse and the passive one is stilled.
    /// </summary>
    void SetPurchaseBarAnimation()
    {
        if(m_tutorialIsActive) 
        {
            SilencePurchaseBarAnimations(true);
            return;
        }

        // While this counter is positive, the buttons keep whatever state training mode gave them.
        if(activeCharacter.m_timeSentToUpgrade > 0)
        {
            return;
        }

        int currentCoins = invManager.GetItemCount("Gold");
        UpgradeBalanceController upCon = UpgradeBalanceController.Get();
        int aCost = upCon.GetLevelCost("Active", m_activeCharacter.activeAbilityLevel, m_activeCharacter.name);
        int pCost = upCon.GetLevelCost("Passive", m_activeCharacter.passiveAbilityLevel, m_activeCharacter.name);
        int statCost = upCon.GetLevelCost("Stats", m_activeCharacter.heroLevel, m_activeCharacter.name);

        Animator aButtonAnimator = m_activeAbilityButton.GetComponent<Animator>();
        Animator pButtonAnimator = m_passiveAbilityButton.GetComponent<Animator>();
        Animator lvlButtonAnimator = m_levelUpBacking.GetComponent<Animator>();
        if(aCost <= currentCoins && aButtonAnimator != null)
        {
            aButtonAnimator.enabled = true;
            // Layer -1 with normalizedTime 0 restarts the clip from its start even if it was
            // already playing.
            aButtonAnimator.Play("PurchaseWithCoinButton", -1, 0f);
        }
        else
        {
            // A disabled Animator leaves the transform as it was on its last frame, so rotation
            // and scale are reset to stop a half-finished pulse from staying tilted or enlarged.
            aButtonAnimator.enabled = false;
            aButtonAnimator.transform.eulerAngles = new Vector3(0, 0, 0);
            aButtonAnimator.transform.localScale = new Vector3(1,1,1);
        }

        if(pCost <= currentCoins && pButtonAnimator != null)
        {
            pButtonAnimator.enabled = true;
            pButtonAnimator.Play("PurchaseWithCoinButton", -1, 0f);
        }
        else
        {
            pButtonAnimator.enabled = false;
            pButtonAnimator.transform.eulerAngles = new Vector3(0, 0, 0);
            pButtonAnimator.transform.localScale = new Vector3(1,1,1);
        }

        if(statCost <= currentCoins && lvlButtonAnimator != null)
        {
            lvlButtonAnimator.enabled = true;
            lvlButtonAnimator.Play("PurchaseWithCoinButton", -1, 0f);
        }
        else
        {
            lvlButtonAnimator.enabled = false;
            lvlButtonAnimator.transform.eulerAngles = new Vector3(0, 0, 0);
            lvlButtonAnimator.transform.localScale = new Vector3(1,1,1);
        }
    }

    /// <summary>
    /// The portrait sprite comes from the hero prefab, while the gradient is tinted with the hero's
    /// own colour.
    /// </summary>
    void SetPortrait()
    {
        Image image = m_heroPortrait.GetComponent<Image>();
        image.sprite = m_activeCharacter.m_heroPrefab.m_portraitImage;

        Image gradientImage = m_heroPortraitGradient.GetComponent<Image>();
        gradientImage.color = m_activeCharacter.m_heroColour;
    }

    /// <summary>
    /// The level button and its backing are wired to the same action. In training mode both, plus
    /// the to-training button, open the training screen with UpgradeType.None, so no gold check
    /// applies.
    /// </summary>
    void SetLevelUpButton(bool inTraining = false)
    {
        Button levelUpButton = m_levelUpButton.GetComponent<Button>();
        
        Button levelUpBacking = m_levelUpBacking.GetComponent<Button>();

        Button levelUpToTrainingButton = m_levelUpToTrainingButton.GetComponent<Button>();

        if(!inTraining)
        {
            levelUpButton.onClick.AddListener(() => 
            {
                UpgradeCharacter(HeroItem.UpgradeType.CharacterLevel);
            });

            levelUpBacking.onClick.AddListener(() => 
            {
                UpgradeCharacter(HeroItem.UpgradeType.CharacterLevel);
            });
        }
        else
        {
            levelUpButton.onClick.AddListener(() => 
            {
                UpgradeCharacter(HeroItem.UpgradeType.None);
            });

            levelUpBacking.onClick.AddListener(() => 
            {
                UpgradeCharacter(HeroItem.UpgradeType.None);
            });

            levelUpToTrainingButton.onClick.AddListener(() => 
            {
                UpgradeCharacter(HeroItem.UpgradeType.None);
            });
        }
    }

    /// <summary>
    /// Decides whether the sheet shows training mode. A non-positive timeSentToUpgrade means the
    /// hero is idle. Otherwise the hero counts as training, unless PlayerInfo lists it in no slot
    /// (-1) and the current timestamp is already past timeSentToUpgrade.
    /// </summary>
    public void SetTrainingStatus()
    {
        if(activeCharacter.timeSentToUpgrade <= 0)
        {
            SetTrainingStatus(false);
        }
        else
        {
            PlayerInfo player = PlayerInfo.Get();
            int heroSlot = player.HeroInTraining(activeCharacter.name);
            int timestamp = TrainingManager.GetCurrentTimestamp();
            
            if(heroSlot == -1  && timestamp > activeCharacter.timeSentToUpgrade )
            {
                // Load the current hero into training, when not in training,
                // Supports equipment/stat upgradess mid training
                m_trainingManager.AttemptToAddToSlotDiscreetly(activeCharacter.upgradeType, activeCharacter);
                // The hero was just re-queued without fanfare, so the sheet still shows normal,
                // purchasable buttons.
                SetTrainingStatus(false);
            }
            else
            {
                SetTrainingStatus(true);
            }
        }
    }

    /// <summary>
    /// Switches the widgets between the two modes and rewires the three upgrade buttons for that
    /// mode. The true branch also starts the countdown and silences the purchase bars, while the
    /// false branch disables the countdown component as well as hiding it.
    /// </summary>
    public void SetTrainingStatus(bool inTraining)
    {
        if(inTraining)
        {
            m_inTrainingNotification.SetActive(true);
            // The end time is looked up from the hero name and its current upgrade type, not from
            // timeSentToUpgrade directly.
            int endTime = TrainingManager.GetTrainingEndTime(m_activeCharacter.name, m_activeCharacter.upgradeType);
            CountDownToFinishTraining trainingTimeRemaining = m_trainingTimeRemaining.GetComponent<CountDownToFinishTraining>();
            trainingTimeRemaining.enabled = true;
            trainingTimeRemaining.targetTime = endTime;
            m_trainingTimeRemaining.SetActive(true);
            m_levelUpBacking.SetActive(false);
            m_levelUpToTrainingButton.SetActive(true);
            m_activeButtonIcons.SetActive(false);
            m_passiveButtonIcons.SetActive(false);
            m_passiveButtonToTrainingMessage.SetActive(true);
            m_activeButtonToTrainingMessage.SetActive(true);
            
            SetActiveLevelUpButton(true);
            SetPassiveLevelUpButton(true);
            SetLevelUpButton(true);

            SilencePurchaseBarAnimations(true);
        }
        else
        {
            CountDownToFinishTraining trainingTimeRemaining = m_trainingTimeRemaining.GetComponent<CountDownToFinishTraining>();
            trainingTimeRemaining.enabled = false;
            m_inTrainingNotification.SetActive(false);
            m_trainingTimeRemaining.SetActive(false);
            // m_levelUpButtonIcons is only switched on here; the training branch does not switch
            // it off.
            m_levelUpButtonIcons.SetActive(true);
            m_activeButtonIcons.SetActive(true);
            m_passiveButtonIcons.SetActive(true);
            m_levelUpToTrainingButton.SetActive(false);
            m_levelUpBacking.SetActive(true);
            m_passiveButtonToTrainingMessage.SetActive(false);
            m_activeButtonToTrainingMessage.SetActive(false);
            SetActiveLevelUpButton(false);
            SetPassiveLevelUpButton(false);
            SetLevelUpButton(false);
        }
    }

    /// <summary>
    /// An active ability at level 6 or above has no next step, so the button is hidden and gets no
    /// listener. Otherwise it starts an active upgrade, or in training mode opens training with
    /// UpgradeType.None.
    /// </summary>
    void SetActiveLevelUpButton(bool inTraining = false)
    {
        if(m_activeCharacter.activeAbilityLevel >= 6)
        {
            m_activeAbilityButton.SetActive(false);
            return;
        }

        m_activeAbilityButton.SetActive(true);

        Button buttonListener = m_activeAbilityButton.GetComponent<Button>();
        if(!inTraining)
        {
            buttonListener.onClick.AddListener(() => 
                {
                    UpgradeCharacter(HeroItem.UpgradeType.ActiveLevel);
                });
        }
        else
        {
            buttonListener.onClick.AddListener(() => 
                {
                    UpgradeCharacter(HeroItem.UpgradeType.None);
                });
        }
    }

    /// <summary>
    /// Same rules as SetActiveLevelUpButton, applied to the passive ability: hidden at level 6 or
    /// more, and otherwise a passive upgrade or UpgradeType.None.
    /// </summary>
    void SetPassiveLevelUpButton(bool inTraining = false)
    {
        Debug.Log("Adding Listener");
        if(m_activeCharacter.passiveAbilityLevel >= 6)
        {
            m_passiveAbilityButton.SetActive(false);
            return;
        }

        m_passiveAbilityButton.SetActive(true);

        Button buttonListener = m_passiveAbilityButton.GetComponent<Button>();

        if(!inTraining)
        {
            buttonListener.onClick.AddListener(() => 
                {
                    UpgradeCharacter(HeroItem.UpgradeType.PassiveLevel);
                });
        }
        else
        {
            buttonListener.onClick.AddListener(() => 
                {
                    UpgradeCharacter(HeroItem.UpgradeType.None);
                });
        }
    }

    void SetClassName()
    {
        string className = m_activeCharacter.m_heroPrefab.m_name;
        TextMeshProUGUI text = m_heroName.GetComponent<TextMeshProUGUI>();
        // The localization key is the prefab's m_name plus "_CLASSNAME", so m_name N looks up
        // N_CLASSNAME.
        text.text = GetLocalization.GetString(className + "_CLASSNAME");
    }

    /// <summary>
    /// Shows the level, this level's attack and health, and the gain at level + 1. For example,
    /// attack 10 at level 4 and 12 at level 5 gives "+2" and a next level of "5".
    /// </summary>
    void SetStats()
    {
        int level = m_activeCharacter.heroLevel;

        HeroBalanceController herBalCon = HeroBalanceController.Get();

        int strength = herBalCon.GetMaxAttack(m_activeCharacter.name, level);
        int health = herBalCon.GetMaxHealth(m_activeCharacter.name, level);

        TextMeshProUGUI strBar = m_currentStrength.GetComponent<TextMeshProUGUI>();
        TextMeshProUGUI healthBar = m_currentHealth.GetComponent<TextMeshProUGUI>();

        TextMeshProUGUI levelBar = m_characterLevel.GetComponent<TextMeshProUGUI>();

        strBar.text = strength.ToString();
        healthBar.text = health.ToString();

        levelBar.text = level.ToString();
        int nextLvlStrength = herBalCon.GetMaxAttack(m_activeCharacter.name, level + 1);
        int nextLvlHealth = herBalCon.GetMaxHealth(m_activeCharacter.name, level + 1);
        TextMeshProUGUI nextLvlStrBar = m_nextLevelExtraStrength.GetComponent<TextMeshProUGUI>();
        TextMeshProUGUI nextLvlHealthBar = m_nextLevelExtraHealth.GetComponent<TextMeshProUGUI>();
        TextMeshProUGUI nextLvlLevelBar = m_nextCharacterLevel.GetComponent<TextMeshProUGUI>();
        nextLvlStrBar.text = "+" + (nextLvlStrength - strength).ToString();
        nextLvlHealthBar.text = "+" + (nextLvlHealth - health).ToString();
        nextLvlLevelBar.text = (level + 1).ToString();

        // Rewrites the current strength and health labels set above with base plus equipment
        // bonuses, unless HeroBalanceController.Get() returns null, in which case the plain values
        // stay.
        UpdateItemStatBonuses();
    }

    void SetAbilityNames()
    {
        TextMeshProUGUI pNameBar = m_passiveName.GetComponent<TextMeshProUGUI>();
        pNameBar.text = GetLocalization.GetString(m_activeCharacter.m_heroPrefab.m_name + "_PASSIVE_NAME");
        TextMeshProUGUI aNameBar = m_activeName.GetComponent<TextMeshProUGUI>();
        aNameBar.text = GetLocalization.GetString(m_activeCharacter.m_heroPrefab.m_name + "_ACTIVE_NAME");
    }

    /// <summary>
    /// Stored levels above 6 still read "6", and the next-level label is hidden from 6 upward; at
    /// level 2 the labels read "2" and "3".
    /// </summary>
    void SetPassiveAbilityLevel()
    {
        TextMeshProUGUI levelBar = m_passiveLevel.GetComponent<TextMeshProUGUI>();
        levelBar.text = m_activeCharacter.passiveAbilityLevel.ToString();
        if(m_activeCharacter.passiveAbilityLevel >= 6)
        {
            m_passiveNextLevel.SetActive(false);
            levelBar.text = "6";
            return;
        }

        m_passiveNextLevel.SetActive(true);
        TextMeshProUGUI nextLevelBar = m_passiveNextLevel.GetComponent<TextMeshProUGUI>();
        nextLevelBar.text = (m_activeCharacter.passiveAbilityLevel + 1).ToString();
    }

    /// <summary>
    /// The description key is m_name + "_PASSIVE_ABILITYDESCRIPTION". The preview key appends the
    /// next level, so m_name N at level 2 gives N_NEXTPASSIVE_LVL3, prefixed by the localized
    /// NEXT_LEVEL text. At level 6 the preview is blanked.
    /// </summary>
    void SetPassiveAbilityText()
    {
        TextMeshProUGUI textBar = m_passiveText.GetComponent<TextMeshProUGUI>();
        string localizationKeyName = m_activeCharacter.m_heroPrefab.m_name + "_PASSIVE_ABILITYDESCRIPTION";
        string localizedAbilityString = GetLocalization.GetString(localizationKeyName);
        textBar.text = localizedAbilityString;

        TextMeshProUGUI nextTextBar = m_passiveNextLevelDescription.GetComponent<TextMeshProUGUI>();
        if(m_activeCharacter.passiveAbilityLevel < 6)
        {
            string nextLevelKeyName = m_activeCharacter.m_heroPrefab.m_name + "_NEXTPASSIVE_LVL" + (m_activeCharacter.passiveAbilityLevel + 1).ToString();
            string nextLevelLocalizedString = GetLocalization.GetString(nextLevelKeyName);
            string nextLevelText = GetLocalization.GetString("NEXT_LEVEL");
            nextTextBar.text = nextLevelText + " " + nextLevelLocalizedString;
        }
        else
        {
            nextTextBar.text = string.Empty;
        }
    }

    /// <summary>
    /// Same layout as the passive level: shown as "6" at the cap, and otherwise followed by the
    /// next level.
    /// </summary>
    void SetActiveAbilityLevel()
    {
        TextMeshProUGUI levelBar = m_activeLevel.GetComponent<TextMeshProUGUI>();
        levelBar.text = m_activeCharacter.activeAbilityLevel.ToString();

        if(m_activeCharacter.activeAbilityLevel >= 6)
        {
            m_activeNextLevel.SetActive(false);
            levelBar.text = "6";
            return;
        }

        m_activeNextLevel.SetActive(true);
        TextMeshProUGUI nextLevelBar = m_activeNextLevel.GetComponent<TextMeshProUGUI>();
        nextLevelBar.text = (m_activeCharacter.activeAbilityLevel + 1).ToString();
    }

    /// <summary>
    /// Mirrors SetPassiveAbilityText with ACTIVE keys: m_name N at level 4 previews
    /// N_NEXTACTIVE_LVL5, and nothing is shown from level 6.
    /// </summary>
    void SetActiveAbilityText()
    {
        TextMeshProUGUI textBar = m_activeText.GetComponent<TextMeshProUGUI>();
        string localizationKeyName = m_activeCharacter.m_heroPrefab.m_name + "_ACTIVE_ABILITYDESCRIPTION";
        string localizedAbilityString = GetLocalization.GetString(localizationKeyName);
        textBar.text = localizedAbilityString;

        TextMeshProUGUI nextTextBar = m_activeNextLevelDescription.GetComponent<TextMeshProUGUI>();
        if(m_activeCharacter.activeAbilityLevel < 6)
        {
            string nextLevelKeyName = m_activeCharacter.m_heroPrefab.m_name + "_NEXTACTIVE_LVL" + (m_activeCharacter.activeAbilityLevel + 1).ToString();
            string nextLevelLocalizedString = GetLocalization.GetString(nextLevelKeyName);
            string nextLevelText = GetLocalization.GetString("NEXT_LEVEL");
            nextTextBar.text = nextLevelText + " " + nextLevelLocalizedString;
        }
        else
        {
            nextTextBar.text = string.Empty;
        }
    }

    /// <summary>
    /// Maps an ability level to the bar's horizontal scale, leaving y and z at 1; for example,
    /// level 3 stretches the bar to 0.521 of full width. Levels above 6, or negative, fall to the
    /// default of full width.
    /// </summary>
    void SetPips(GameObject pipObject, int level)
    {
        float rightPipScale = 0f;

        switch (level)
        {
            case 0:
            rightPipScale = 0;
            break;
            case 1:
            rightPipScale = 0.17f;
            break;
            case 2:
            rightPipScale = 0.341f;
            break;
            case 3:
            rightPipScale = 0.521f;
            break;
            case 4:
            rightPipScale = 0.69f;
            break;
            case 5:
            rightPipScale = 0.85f;
            break;
            case 6:
            rightPipScale = 1f;
            break;
            default:
            rightPipScale = 1;
            break;
        }

        pipObject.transform.localScale = new Vector3(rightPipScale,1,1);
    }

    /// <summary>
    /// Shows the icon for one equipment slot on the third child of that slot's object; slot numbers
    /// other than 0 and 1 are ignored.
    /// </summary>
    void SetEquipmentImages(string itemName, int slotNumber)
    {
        Image image;
        if(slotNumber == 0)
        {
            image = m_item0.transform.GetChild(2).GetComponent<Image>();
        }
        else if(slotNumber == 1)
        {
            image = m_item1.transform.GetChild(2).GetComponent<Image>();
        }
        else{ return; }

        // null, "None" and the empty string all mean an empty slot, and the icon is hidden.
        if(itemName == null || itemName == "None" || itemName == string.Empty)
        {
            image.enabled = false;
            return;
        }
        InventoryManager inventoryManager = InventoryManager.Get();
        InventoryItem inventoryItem = inventoryManager.GetItemInfo(itemName);

        if(inventoryItem == null)
        {
            // Items the inventory does not list are read from their prefab under
            // Resources/InventoryItems/Equipment. If that also fails, the error is logged and the
            // icon keeps whatever it showed before.
            GameObject objectItem = Resources.Load("InventoryItems/Equipment/" + itemName, typeof(GameObject)) as GameObject;
            if(objectItem == null)
            {
                Debug.LogError("ERROR FINDING ITEM: " + itemName);
                return;
            }
            inventoryItem = objectItem.GetComponent<InventoryItem>();
        }
        EquipmentItem itemInfo = inventoryItem.GetComponent<EquipmentItem>();
        image.enabled = true;
        image.sprite = itemInfo.m_itemImage;
    }

    /// <summary>
    /// Writes attack and health totals as base stats at m_characterLevel plus the damage and health
    /// of each equipped item. Items are found the same way as for the icons.
    /// </summary>
    public void UpdateItemStatBonuses()
    {
        int level = m_activeCharacter.m_characterLevel;

        HeroBalanceController herBalCon = HeroBalanceController.Get();

        if(herBalCon == null) { return; }

        int heroBaseDamage = herBalCon.GetMaxAttack(m_activeCharacter.name, level);
        int heroBaseHealth = herBalCon.GetMaxHealth(m_activeCharacter.name, level);

        // This local shadows the field of the same name for the rest of the method.
        InventoryManager invManager = InventoryManager.Get();

        string slot0Name = m_activeCharacter.equipmentSlot0;
        string slot1Name = m_activeCharacter.equipmentSlot1;

        int itemBonusDamage = 0;
        int itemBonusHealth = 0;

        if(slot0Name != string.Empty && slot0Name != null && slot0Name != "None")
        {
            InventoryItem info = invManager.GetItemInfo(slot0Name);
            if(info == null)
            {
                // As in SetEquipmentImages, an item the inventory does not hold comes from its prefab.
                info = Resources.Load<InventoryItem>("InventoryItems/Equipment/" + slot0Name);
            }
            EquipmentItem item = info == null ? null : info.GetComponent<EquipmentItem>();

            // An equipped item that is not found, or has no EquipmentItem component, is taken off
            // the hero instead of adding a bonus.
            if(item == null)
            {
                // Unequipping changes the hero's data, not just this display, so later loads no
                // longer see the missing item.
                m_activeCharacter.UnequipItem0();
            }
            else
            {
                itemBonusDamage += item.itemDamage;
                itemBonusHealth += item.itemHealth;
            }
        }

        if(slot1Name != string.Empty && slot1Name != null && slot1Name != "None")
        {
            InventoryItem info = invManager.GetItemInfo(slot1Name);
            if(info == null)
            {
                // As in SetEquipmentImages, an item the inventory does not hold comes from its prefab.
                info = Resources.Load<InventoryItem>("InventoryItems/Equipment/" + slot1Name);
            }
            EquipmentItem item = info == null ? null : info.GetComponent<EquipmentItem>();

            if(item == null)
            {
                // Same removal rule as slot 0, applied to the second slot.
                m_activeCharacter.UnequipItem1();
            }
            else
            {
                itemBonusDamage += item.itemDamage;
                itemBonusHealth += item.itemHealth;
            }
        }

        TextMeshProUGUI text_MoreDamage = m_currentStrength.GetComponent<TextMeshProUGUI>();
        TextMeshProUGUI text_MoreHealth = m_currentHealth.GetComponent<TextMeshProUGUI>();
        // A total of zero or less is shown as 1. For example, base 5 with an item giving -7 sums
        // to -2 and reads "1"; only the label is clamped, not any stored stat.
        if(heroBaseDamage + itemBonusDamage <= 0)
        {
            text_MoreDamage.text = "1";
        }
        else
        {
            text_MoreDamage.text = (heroBaseDamage + itemBonusDamage).ToString();

        }
        if(heroBaseHealth + itemBonusHealth <= 0)
        {
            text_MoreHealth.text = "1";
        }
        else
        {
            text_MoreHealth.text = (heroBaseHealth + itemBonusHealth).ToString();
        }
    }


    /// <summary>
    /// The passive info button passes false and the active one passes true to LoadCharacterAbility.
    /// Each lambda reads m_activeCharacter when clicked, so it opens the log for whichever hero is
    /// selected at that moment.
    /// </summary>
    void SetUpgradeInfoLogButtons()
    {
        Button passiveInfoButton = m_passiveInfoButton.GetComponent<Button>();
        Button activeInfoButton = m_activeInfoButton.GetComponent<Button>();

        passiveInfoButton.onClick.AddListener(() => 
        {
            m_upgradeLog.SetActive(true);
            UpgradeLogManager ulMan = m_upgradeLog.GetComponent<UpgradeLogManager>();
            ulMan.LoadCharacterAbility(m_activeCharacter, false);
            Animator ulManAnim = m_upgradeLog.GetComponent<Animator>();
            ulManAnim.Play("UpgradeLogIn");
        });

        activeInfoButton.onClick.AddListener(() =>
        {
            m_upgradeLog.SetActive(true);
            UpgradeLogManager ulMan = m_upgradeLog.GetComponent<UpgradeLogManager>();
            ulMan.LoadCharacterAbility(m_activeCharacter, true);
            Animator ulManAnim = m_upgradeLog.GetComponent<Animator>();
            ulManAnim.Play("UpgradeLogIn");
        });
    }

    /// <summary>
    /// Clears the same seven buttons that the Set... methods wire. A button added to that wiring
    /// without a matching line here would collect one more listener on every load.
    /// </summary>
    void ClearButtonListeners()
    {
        Button lvlUpBackingButton = m_levelUpBacking.GetComponent<Button>();
        lvlUpBackingButton.onClick.RemoveAllListeners();

        Button levelUpButton = m_levelUpButton.GetComponent<Button>();
        levelUpButton.onClick.RemoveAllListeners();

        Button levelUpToTrainingButton = m_levelUpToTrainingButton.GetComponent<Button>();
        levelUpToTrainingButton.onClick.RemoveAllListeners();

        Button activeAbButton = m_activeAbilityButton.GetComponent<Button>();
        activeAbButton.onClick.RemoveAllListeners();

        Button passiveAbButton = m_passiveAbilityButton.GetComponent<Button>();
        passiveAbButton.onClick.RemoveAllListeners();

        Button passiveInfoButton = m_passiveInfoButton.GetComponent<Button>();
        passiveInfoButton.onClick.RemoveAllListeners();

        Button activeInfoButton = m_activeInfoButton.GetComponent<Button>();
        activeInfoButton.onClick.RemoveAllListeners();
    }
}
