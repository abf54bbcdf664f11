/*
 * Builds the scrollable hero selection grid. It loads every hero asset under
 * InventoryItems/Heroes, swaps in the inventory's saved copy where one exists, sorts the list and
 * instantiates one panel per hero under this transform. Owned heroes show stats, equipment bonuses
 * and training status, and open the character sheet when clicked. Unowned heroes get a darkened
 * portrait and a buy button that opens the purchase sheet. Each rebuild, which runs on enable,
 * also refills the unowned list that the buy screen's next and previous navigation walks in the
 * same sorted order.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class CharacterSelectionManager : MonoBehaviour {
    public GameObject m_panel;
    public GameObject m_characterSheetManager;
    public GameObject m_characterSelectionCanvas;
    public GameObject m_characterSheetCanvas;
    public GameObject m_itemSheetCanvas;
    public GameObject m_trainingMenu;

    public TrainingManager m_trainingManager;

    public List<HeroItem> m_characterSheets;

    public BuyCharacterManager m_buyCharacterManager;

    /// <summary>
    /// Filled by AddMysteryInformation during UpdateHeroInfo, in sorted sheet order;
    /// LoadNextUnownedHero steps through it.
    /// </summary>
    private List<HeroItem> m_unownedHeroes;

    /// <summary>
    /// The list is created only in UpdateHeroInfo, so this count needs a rebuild to have run first.
    /// </summary>
    public int unownedHeroes {
        get {
            return m_unownedHeroes.Count;
        }
    }

    /// <summary>
    /// Heroes with currentAmount 0 go after all others and sort among themselves by name
    /// descending. The rest sort by m_characterLevel descending, with ties broken by name
    /// ascending. For example, owned levels 3 and 5 plus one hero with amount 0 give: level 5,
    /// level 3, then the amount-0 hero.
    /// </summary>
    private List<HeroItem> SortHeroesListByLevel(List<HeroItem> herosList) {
        herosList.Sort(delegate (HeroItem x, HeroItem y) {
            if (x.currentAmount == 0) {
                if (y.currentAmount == 0) {
                    return y.name.CompareTo(x.name);
                }
                else {
                    return 1;
                }
            }
            else if (y.currentAmount == 0) {
                return -1;
            }
            else if (y.m_characterLevel.CompareTo(x.m_characterLevel) == 0) {
                return x.name.CompareTo(y.name);
            }
            else {
                return y.m_characterLevel.CompareTo(x.m_characterLevel);
            }
        });
        return herosList;
    }


    /// <summary>
    /// Loads the sheet list lazily when it is still empty. A position at or past the end yields
    /// null.
    /// </summary>
    public HeroItem GetHeroInPosition(int position) {
        if (m_characterSheets.Count == 0) {
            GetListOfHeroes();
        }

        if (position < m_characterSheets.Count) {
            return m_characterSheets[position];
        }
        return null;
    }

    /// <summary>
    /// Rebuilds m_characterSheets from scratch, so earlier entries are discarded.
    /// </summary>
    private void GetListOfHeroes() {
        InventoryManager inventoryManager = InventoryManager.Get();
        m_characterSheets = new List<HeroItem>();
        var characterSheets = Resources.LoadAll<HeroItem>("InventoryItems/Heroes");

        foreach (HeroItem hero in characterSheets) {
            // Prefers the inventory's record of the hero, which carries level and amount, over the
            // bare resource asset of the same name.
            HeroItem retrievedHero = inventoryManager.GetItemInfo<HeroItem>(hero.name);
            if (retrievedHero != null) {
                m_characterSheets.Add(retrievedHero);
            } else {
                m_characterSheets.Add(hero);
            }
        }
        m_characterSheets = SortHeroesListByLevel(m_characterSheets);
    }

    private void Start () {
	}

    /// <summary>
    /// Rebuilds the panels before broadcasting OnMenuStart, so listeners see the current grid.
    /// </summary>
    private void OnEnable() {
        UpdateHeroInfo();
        GameEventBroadcaster.Broadcast(GameEventTrigger.OnMenuStart, this.gameObject);
    }

    public void UpdateHeroInfo () {
        Debug.Log("Updating Hero Information");
        // Clears panels from any previous rebuild. Unity defers Destroy to the end of the frame,
        // so these children still exist while new ones are added.
        foreach (Transform child in transform) {
            Debug.Log(child.gameObject);
            Destroy(child.gameObject);
        }

        GetListOfHeroes();

        m_unownedHeroes = new List<HeroItem>();
        int heroCount = 0;
        foreach (HeroItem heroItem in m_characterSheets) {
            // Null entries are skipped and do not count toward heroCount.
            if (heroItem == null) continue;

            bool isCharacterOwned = false;
            // Only an amount of exactly 1 counts as owned here; any other value is shown as a
            // mystery panel.
            if (heroItem.m_currentAmount == 1) {
                isCharacterOwned = true;
            }

            GameObject newPanel = Instantiate(m_panel, transform);
            if (isCharacterOwned) {
                AddHeroInformation(newPanel, heroItem);
            } else {
                AddMysteryInformation(newPanel, heroItem);
            }

            Image heroPortrait = newPanel.transform.FindChild("Portrait").GetComponent<Image>();
            heroPortrait.sprite = heroItem.m_heroPrefab.GetComponent<Hero>().m_portraitImage;
            if (!isCharacterOwned) {
                // Darkens the portrait of heroes the player does not own.
                heroPortrait.color = new Color32(50, 50, 50, 255);
            }

            Image heroGradient = newPanel.transform.FindChild("CardGradient").GetComponent<Image>();
            if (heroGradient != null)
            {
                newPanel.transform.FindChild("CardGradient").GetComponent<Image>().color = heroItem.m_heroColour;
            }
            newPanel.transform.localScale = new Vector3(1, 1, 1);

            // The foreach variable is scoped per iteration, so each listener captures its own
            // hero.
            Button panelButton = newPanel.GetComponent<Button>();
            if (isCharacterOwned) {
                panelButton.onClick.AddListener(() => LoadCharacterSheet(heroItem.name));
            } else {
                panelButton.onClick.AddListener(() => LoadCharacterPurchaseSheet(heroItem));
            }
            Debug.Log("Loading in Panel for :" + heroItem.name);
            heroCount++;
        }
        // Sizes the layout by panels built this pass rather than by child count, which would still
        // include the children pending destruction.
        GetComponent<ScaleForScrollRect>().UpdateSizeOfContainerGridLayoutGroup(heroCount);
    }

    /// <summary>
    /// Fills an owned hero's panel: level, attack and health, then the training indicator.
    /// </summary>
    public void AddHeroInformation(GameObject newPanel, HeroItem heroItem) {
        if(heroItem == null) {
            Debug.LogError("AddHeroInformation called with a null heroItem");
            return;
        }
        var panel = newPanel.GetComponent<CharacterSelectPanel>();

        panel.characterLevel.text = heroItem.m_characterLevel.ToString();

        HeroBalanceController heroBalanceController = HeroBalanceController.Get();
        var damageText = panel.characterStrength;
        var healthText = panel.characterHP;

        // Base stats are the balance controller's maxima for this hero at its current level.
        int heroDamage = heroBalanceController.GetMaxAttack(heroItem.name, heroItem.m_characterLevel);
        int heroHealth = heroBalanceController.GetMaxHealth(heroItem.name, heroItem.m_characterLevel);

        InventoryManager inventoryManager = InventoryManager.Get();

        string itemSlot0 = heroItem.equipmentSlot0;
        string itemSlot1 = heroItem.equipmentSlot1;

        // Empty and "None" both mean no item in the slot. An item missing from the inventory is
        // created from its name, and its bonuses are added only if that creation succeeds.
        if (itemSlot0 != string.Empty && itemSlot0 != "None") {
            InventoryItem equipmentSlot1Item = inventoryManager.GetItemInfo(itemSlot0);
            if (equipmentSlot1Item == null) {
                equipmentSlot1Item = inventoryManager.CreateInventoryItem(itemSlot0);
            }
            if (equipmentSlot1Item != null) {
                EquipmentItem equipmentItem = equipmentSlot1Item.GetComponent<EquipmentItem>();
                heroDamage += equipmentItem.itemDamage;
                heroHealth += equipmentItem.itemHealth;
            }

        }
        if (itemSlot1 != string.Empty && itemSlot1 != "None") {
            InventoryItem equipmentSlot2Item = inventoryManager.GetItemInfo(itemSlot1);
            if (equipmentSlot2Item == null) {
                equipmentSlot2Item = inventoryManager.CreateInventoryItem(itemSlot1);
            }
            if (equipmentSlot2Item != null) {
                EquipmentItem equipmentItem = equipmentSlot2Item.GetComponent<EquipmentItem>();
                heroDamage += equipmentItem.itemDamage;
                heroHealth += equipmentItem.itemHealth;
            }
        }
        // Stats are floored at 1. For example, base attack 10 with an item damage of -15 gives -5,
        // which is shown as 1.
        if(heroDamage <= 0) heroDamage = 1;
        if(heroHealth <= 0) heroHealth = 1;

        damageText.text = heroDamage.ToString();
        healthText.text = heroHealth.ToString();

        GameObject buyButton = panel.buyNowButton;
        if (buyButton != null) {
            buyButton.SetActive(false);
        }

        // If upgradeType is None, timeSentToUpgrade is reset to -1 and the method returns without
        // touching the in-training button.
        if (heroItem.timeSentToUpgrade > 0) { //We made a record that it was in training earlier
            if(heroItem.upgradeType == HeroItem.UpgradeType.None) { //If upgradeType is undefined, stop displaying
                heroItem.timeSentToUpgrade = -1;
                return;
            }

            // A slot of -1 or lower means PlayerInfo has no slot for this hero, so the training
            // manager is asked to place it again.
            int heroSlot = PlayerInfo.Get().HeroInTraining(heroItem.name);
            if (heroSlot <= -1) { 
                Debug.LogWarning("PlayerInfo has lost a reference of the hero.  Attempting to place it now");
                m_trainingManager.AttemptToAddToSlotDiscreetly(heroItem.upgradeType, heroItem);
            }

            GameObject inTrainingButton = panel.inTrainingButton;
            inTrainingButton.SetActive(true);
            // The countdown child counts toward the training end time for this hero and upgrade
            // type.
            int upgradeTime = TrainingManager.GetTrainingEndTime(heroItem.name, heroItem.upgradeType);
            inTrainingButton.GetComponentInChildren<CountDownToFinishTraining>().targetTime = upgradeTime;
            inTrainingButton.GetComponent<Button>().onClick.AddListener(() =>
            {
                m_trainingMenu.SetActive(true);
                m_trainingMenu.GetComponent<Animator>().Play("TrainingMenuIn");
            });
        } else {
            GameObject inTrainingButton = panel.inTrainingButton;
            if (inTrainingButton != null) {
                inTrainingButton.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Shows the buy button, hides the training indicator and records the hero as unowned for
    /// purchase navigation.
    /// </summary>
    public void AddMysteryInformation(GameObject newPanel, HeroItem heroItem) {
        var panel = newPanel.GetComponent<CharacterSelectPanel>();

        GameObject buyButton = panel.buyNowButton;
        buyButton.SetActive(true);
        buyButton.GetComponent<Button>().onClick.AddListener(() => LoadCharacterPurchaseSheet(heroItem));
        panel.inTrainingButton.SetActive(false);

        m_unownedHeroes.Add(heroItem);
    }


    /// <summary>
    /// Swaps the selection canvas for the sheet and item canvases before asking the sheet manager
    /// to show the named hero.
    /// </summary>
    public void LoadCharacterSheet(string heroName) {
        m_characterSheetCanvas.SetActive(true);
        m_characterSelectionCanvas.SetActive(false);
        m_characterSheetManager.SetActive(true);
        m_itemSheetCanvas.SetActive(true);

        m_characterSheetManager.GetComponent<CharacterSheetManager>().LoadCharacterSheet(heroName);
    }

    /// <summary>
    /// Same canvas switch as LoadCharacterSheet, but the tutorial flag is set before the sheet
    /// loads.
    /// </summary>
    public void LoadCharacterSheetTutorial(string heroName) {
        m_characterSheetCanvas.SetActive(true);
        m_characterSelectionCanvas.SetActive(false);
        m_characterSheetManager.SetActive(true);
        m_itemSheetCanvas.SetActive(true);

        var characterSheetManager = m_characterSheetManager.GetComponent<CharacterSheetManager>();
        characterSheetManager.SetTutorialState = true;
        characterSheetManager.LoadCharacterSheet(heroName);
    }

    public void LoadCharacterPurchaseSheet(HeroItem hero) {
        m_buyCharacterManager.SetHero(hero);
    }

    /// <summary>
    /// Navigates relative to whichever hero the buy screen is currently showing.
    /// </summary>
    public void LoadNextUnownedHero(bool previousHero) {
        HeroItem currentHero = m_buyCharacterManager.activeHero;
        LoadNextUnownedHero(currentHero, previousHero);
    }

    /// <summary>
    /// Removes the displayed hero first, then finds the current hero in m_unownedHeroes by equality
    /// and loads its neighbour, wrapping at both ends.
    /// </summary>
    public void LoadNextUnownedHero(HeroItem currentHero, bool previousHero) {
        m_buyCharacterManager.DestroyHero();
        int i = 0;
        int currentIndex = -1;
        foreach (HeroItem unOwnedHero in m_unownedHeroes) {
            if (unOwnedHero == currentHero) {
                currentIndex = i;
                break;
            }
            i++;
        }

        if (previousHero) {
            // Stepping back from index 0 wraps to the last entry. With three unowned heroes,
            // previous from index 0 loads index 2, and next from index 2 loads index 0.
            if (currentIndex <= 0) {
                LoadCharacterPurchaseSheet(m_unownedHeroes[m_unownedHeroes.Count - 1]);
            }
            else {
                LoadCharacterPurchaseSheet(m_unownedHeroes[currentIndex - 1]);
            }
        }
        else {
            // If currentHero is not found, currentIndex stays -1. "Next" then loads index 0, and
            // "previous" wraps to the last entry, as from index 0.
            if (currentIndex == m_unownedHeroes.Count - 1) {
                LoadCharacterPurchaseSheet(m_unownedHeroes[0]);
            }
            else {
                LoadCharacterPurchaseSheet(m_unownedHeroes[currentIndex + 1]);
            }
        }
    }
}
