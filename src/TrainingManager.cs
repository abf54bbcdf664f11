using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Runs the training slots: a hero trains for one upgrade in one of PlayerInfo's slots and, once
/// its end time has passed, gets the level and a level-up notification.
/// </summary>
public class TrainingManager : MonoBehaviour
{
	/// <summary>
	/// The menu's view of one training slot.
	/// </summary>
	[Serializable]
	public class TrainingSlotView
	{
		public Image m_portrait;
		public CountDownToFinishTraining m_countDown;
	}

	private static TrainingManager s_instance = null;

	[Header("Training time in seconds")]
	public int m_characterLevelTrainingTime;
	public int m_activeLevelTrainingTime;
	public int m_passiveLevelTrainingTime;

	[Header("Menu")]
	public GameObject m_trainingMenu;
	public TextMeshProUGUI m_instructionText;
	public TrainingSlotView[] m_slotViews;
	public LevelUpNotificationSpawner m_levelUpNotificationSpawner;
	public CharacterSheetManager m_characterSheet;

	private HeroItem.UpgradeType m_upgradeType = HeroItem.UpgradeType.None;
	private bool m_isTrainingMenuOpen = false;
	// Set while a level-up notification is shown; the next one waits for GetNextLevelUpTimePublic.
	private bool m_isShowingLevelUp = false;

	/// <summary>
	/// The upgrade that the menu is opened for.
	/// </summary>
	public HeroItem.UpgradeType upgradeType
	{
		set { m_upgradeType = value; }
	}

	void Awake()
	{
		s_instance = this;
	}

	/// <summary>
	/// The current Unix time in seconds.
	/// </summary>
	public static int GetCurrentTimestamp()
	{
		return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
	}

	/// <summary>
	/// The hero's send time plus the training time for the type (a type of None adds nothing).
	/// </summary>
	public static int GetTrainingEndTime(string heroName, HeroItem.UpgradeType type)
	{
		HeroItem hero = InventoryManager.Get().GetItemInfo<HeroItem>(heroName);
		return hero.timeSentToUpgrade + s_instance.GetTrainingTime(type);
	}

	int GetTrainingTime(HeroItem.UpgradeType type)
	{
		switch(type)
		{
			case HeroItem.UpgradeType.CharacterLevel:
				return m_characterLevelTrainingTime;
			case HeroItem.UpgradeType.ActiveLevel:
				return m_activeLevelTrainingTime;
			case HeroItem.UpgradeType.PassiveLevel:
				return m_passiveLevelTrainingTime;
			default:
				return 0;
		}
	}

	/// <summary>
	/// Shows or hides the menu; while it is open, a finished training refreshes its slots.
	/// </summary>
	public void SetTrainingMenuStatus(bool open)
	{
		m_isTrainingMenuOpen = open;
		m_trainingMenu.SetActive(open);
	}

	/// <summary>
	/// The key is "TRAINING_INSTRUCTION_" and the type in capitals, for example
	/// "TRAINING_INSTRUCTION_ACTIVELEVEL".
	/// </summary>
	public void SetTrainingMenuInstruction()
	{
		m_instructionText.text = GetLocalization.GetString("TRAINING_INSTRUCTION_" + m_upgradeType.ToString().ToUpper());
	}

	/// <summary>
	/// A slot view shows its hero's portrait and countdown, or hides both when the slot is empty.
	/// </summary>
	public void SetTrainingSlots()
	{
		string[] slots = PlayerInfo.Get().m_trainingSlots;
		for(int i = 0; i < m_slotViews.Length; i++)
		{
			TrainingSlotView view = m_slotViews[i];
			string heroName = slots[i];
			bool isEmpty = string.IsNullOrEmpty(heroName);

			view.m_portrait.enabled = !isEmpty;
			view.m_countDown.gameObject.SetActive(!isEmpty);
			if(isEmpty)
			{
				continue;
			}

			HeroItem hero = InventoryManager.Get().GetItemInfo<HeroItem>(heroName);
			view.m_portrait.sprite = hero.m_heroPrefab.m_portraitImage;
			view.m_countDown.targetTime = GetTrainingEndTime(heroName, hero.upgradeType);
		}
	}

	/// <summary>
	/// Puts the hero in the first free slot with the type recorded on it, unless it already holds
	/// one or none is free. Gold, the send time and the menu are left alone.
	/// </summary>
	public void AttemptToAddToSlotDiscreetly(HeroItem.UpgradeType type, HeroItem hero)
	{
		PlayerInfo playerInfo = PlayerInfo.Get();
		if(playerInfo.HeroInTraining(hero.name) >= 0)
		{
			return;
		}

		string[] slots = playerInfo.m_trainingSlots;
		for(int i = 0; i < slots.Length; i++)
		{
			if(string.IsNullOrEmpty(slots[i]))
			{
				slots[i] = hero.name;
				hero.upgradeType = type;
				return;
			}
		}
	}

	/// <summary>
	/// A slot's button: sends the character sheet's hero into that slot for the upgrade the menu is
	/// open for, paying the upgrade's gold cost at the hero's current level. A taken slot, a hero
	/// already in training, or too little gold changes nothing.
	/// </summary>
	public void SendHeroToTraining(int slot)
	{
		HeroItem hero = m_characterSheet.activeCharacter;
		string[] slots = PlayerInfo.Get().m_trainingSlots;
		InventoryManager inventory = InventoryManager.Get();
		int cost = GetUpgradeCost(hero, m_upgradeType);
		if(!string.IsNullOrEmpty(slots[slot]) || hero.timeSentToUpgrade > 0 || inventory.GetItemCount("Gold") < cost)
		{
			return;
		}

		inventory.GiveItem("Gold", -cost);
		hero.timeSentToUpgrade = GetCurrentTimestamp();
		hero.upgradeType = m_upgradeType;
		slots[slot] = hero.name;
		SetTrainingSlots();
		// Reloading the sheet shows the hero in training with its countdown and the gold left.
		m_characterSheet.LoadCharacterSheet();
	}

	static int GetUpgradeCost(HeroItem hero, HeroItem.UpgradeType type)
	{
		UpgradeBalanceController costs = UpgradeBalanceController.Get();
		switch(type)
		{
			case HeroItem.UpgradeType.CharacterLevel:
				return costs.GetLevelCost("Stats", hero.heroLevel, hero.name);
			case HeroItem.UpgradeType.ActiveLevel:
				return costs.GetLevelCost("Active", hero.activeAbilityLevel, hero.name);
			case HeroItem.UpgradeType.PassiveLevel:
				return costs.GetLevelCost("Passive", hero.passiveAbilityLevel, hero.name);
			default:
				return 0;
		}
	}

	void Update()
	{
		if(!m_isShowingLevelUp)
		{
			GetNextLevelUpTime();
		}
	}

	/// <summary>
	/// Called when a level-up notification is dismissed: shows the next finished training, if any.
	/// </summary>
	public void GetNextLevelUpTimePublic()
	{
		m_isShowingLevelUp = false;
		GetNextLevelUpTime();
	}

	/// <summary>
	/// Completes the first slot's training whose end time has passed and shows its level-up.
	/// </summary>
	void GetNextLevelUpTime()
	{
		string[] slots = PlayerInfo.Get().m_trainingSlots;
		int now = GetCurrentTimestamp();
		for(int i = 0; i < slots.Length; i++)
		{
			if(string.IsNullOrEmpty(slots[i]))
			{
				continue;
			}

			HeroItem hero = InventoryManager.Get().GetItemInfo<HeroItem>(slots[i]);
			HeroItem.UpgradeType type = hero.upgradeType;
			if(now < GetTrainingEndTime(hero.name, type))
			{
				continue;
			}

			CompleteTraining(hero, type);
			slots[i] = null;
			m_isShowingLevelUp = true;
			if(m_isTrainingMenuOpen)
			{
				SetTrainingSlots();
			}
			m_levelUpNotificationSpawner.SpawnLevelUpNotification(hero.name, type);
			return;
		}
	}

	void CompleteTraining(HeroItem hero, HeroItem.UpgradeType type)
	{
		switch(type)
		{
			case HeroItem.UpgradeType.CharacterLevel:
				hero.m_characterLevel++;
				break;
			case HeroItem.UpgradeType.ActiveLevel:
				hero.m_activeAbilityLevel++;
				break;
			case HeroItem.UpgradeType.PassiveLevel:
				hero.m_passiveAbilityLevel++;
				break;
		}
		hero.timeSentToUpgrade = 0;
		hero.upgradeType = HeroItem.UpgradeType.None;
	}
}
