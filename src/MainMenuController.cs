/*
 * Keeps two main-menu badges current: the number of unopened chests, and how many heroes have at
 * least one upgrade the player's gold covers. Both are computed once at start. They are recomputed
 * whenever the Chest or Gold item reports a value change. The menu-start event is broadcast last.
 */
using UnityEngine;
using System.Collections.Generic;

public class MainMenuController : MonoBehaviour
{
    public GameObject m_unopenedChestNotification;
    public GameObject m_heroesReadyToTrain;

    // Use this for initialization
    void Start()
    {
        UpdateUnopenedChestCount();
        UpdateHeroesReadyToTrain();

        InventoryManager inventory = InventoryManager.Get();
        // The Chest item's responder drives the chest badge and the Gold item's responder drives
        // the hero badge. A missing responder just skips that subscription.
        GameEventResponder chestGameEvents = inventory.GetItemInfo("Chest").GetComponent<GameEventResponder>();
        if (chestGameEvents != null)
        {
            chestGameEvents.StartListening(GameEventTrigger.OnItemValueChanged, UpdateUnopenedChestCount);
        }

        GameEventResponder goldGameEvents = inventory.GetItemInfo("Gold").GetComponent<GameEventResponder>();
        if (goldGameEvents != null)
        {
            goldGameEvents.StartListening(GameEventTrigger.OnItemValueChanged, UpdateHeroesReadyToTrain);
        }

        // The broadcast comes after both badges are set and subscribed.
        GameEventBroadcaster.Broadcast(GameEventTrigger.OnMenuStart, gameObject, null);
    }

    void UpdateUnopenedChestCount(GameObject sender = null, GameEventArgs eventArgs = null)
    {
        InventoryManager inventory = InventoryManager.Get();
        int chestCount = inventory.GetItemCount("Chest");
        // A count of zero or less hides the badge. Otherwise it shows, for example, "3 " followed
        // by the localized UNOPENED text.
        if(chestCount <= 0)
        {
            m_unopenedChestNotification.SetActive(false);
        }
        else
        {
            string chestCountString = chestCount.ToString() + " " + GetLocalization.GetString("UNOPENED");
            m_unopenedChestNotification.SetActive(true);
            // The badge must have a first child carrying a SuperTextMesh.
            SuperTextMesh counterTextMesh = m_unopenedChestNotification.transform.GetChild(0).GetComponent<SuperTextMesh>();
            counterTextMesh.Text = chestCountString;
        }        
    }

    void UpdateHeroesReadyToTrain(GameObject sender = null, GameEventArgs eventArgs = null)
    {
        InventoryManager inventory = InventoryManager.Get();
        int gold = inventory.GetItemCount("Gold");

        int heroesReadyToLevel = 0;
        List<HeroItem> heroes = inventory.GetAllItemsOfType<HeroItem>();
        foreach(HeroItem hero in heroes)
        {
            if(hero == null)
            {
                continue;
            }
            // Null entries and heroes whose currentAmount is 0 or less are not counted.
            if(hero.currentAmount <= 0)
            {
                continue;
            }

            UpgradeBalanceController upgradeBalance = UpgradeBalanceController.Get();
            // A hero counts once if any one of its three upgrades is affordable. Checks run stats,
            // then active, then passive, and the first hit moves on to the next hero.
            int characterLevelCost = upgradeBalance.GetLevelCost("Stats", hero.m_characterLevel, hero.name);
            if(characterLevelCost <= gold)
            {
                heroesReadyToLevel++;
                continue;
            }

            int activeLevelCost = upgradeBalance.GetLevelCost("Active", hero.m_activeAbilityLevel, hero.name);
            // Ability upgrades only count below level 6, while the stats check has no such cap.
            // Example: with gold 500, stats costing 600 and active level 3 costing 400, the hero
            // is counted.
            if(activeLevelCost <= gold && hero.m_activeAbilityLevel < 6)
            {
                heroesReadyToLevel++;
                continue;
            }

            int passiveLevelCost = upgradeBalance.GetLevelCost("Passive", hero.m_passiveAbilityLevel, hero.name);
            if(passiveLevelCost <= gold && hero.m_passiveAbilityLevel < 6)
            {
                heroesReadyToLevel++;
                continue;
            }
        }

        if(heroesReadyToLevel == 0)
        {
            m_heroesReadyToTrain.SetActive(false);
        }
        else
        {
            m_heroesReadyToTrain.SetActive(true);
            SuperTextMesh heroesReadyTextMesh = m_heroesReadyToTrain.transform.GetChild(0).GetComponent<SuperTextMesh>();
            // Example: 2 heroes give "2 " followed by the localized HEROES text.
            heroesReadyTextMesh.Text = heroesReadyToLevel.ToString() + " " + GetLocalization.GetString("HEROES");
        }
    }
}
