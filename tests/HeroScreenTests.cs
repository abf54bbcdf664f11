/*
 * Tests the hero selection screen, the character sheet, the training manager and level-up
 * notifications. All of them run against a shared setup built in the constructor: an inventory,
 * player info, hero stat and upgrade cost tables, a three-slot training menu, and a notification
 * spawner that references the training manager both ways. Helpers register heroes and gear as
 * prefabs, backdate training start times, and build a sheet or selection screen, with Fill giving
 * each unset view field a child. Tests drive the UI through taps and method calls and check text,
 * sprites, slots and gold. Expected stats come from the arrays below plus gear, and end times come
 * from the send time plus 7200, 600 or 60 seconds.
 */
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static RoomScene;
using Upgrade = HeroItem.UpgradeType;

/// <summary>
/// The hero selection screen, the character sheet, level-up notifications and training.
/// </summary>
public class HeroScreenTests : SceneTest
{
	readonly InventoryManager m_inventory;
	readonly PlayerInfo m_player;
	readonly TrainingManager m_training;
	readonly LevelUpNotificationSpawner m_spawner;
	readonly HeroBalanceController m_balance;

	// Every hero has these stats; level 1 is element 0. Training takes 7200 s, 600 s or 60 s.
	static readonly int[] s_attack = { 10, 12, 15, 20, 26 };
	/// <summary>
	/// All heroes share these arrays, so level N reads index N-1: a level 2 hero has 12 attack and
	/// 110 health before gear.
	/// </summary>
	static readonly int[] s_health = { 100, 110, 125, 150, 180 };

	public HeroScreenTests()
	{
		m_inventory = new GameObject("Inventory").AddComponent<InventoryManager>();
		m_player = new GameObject("Player").AddComponent<PlayerInfo>();
		m_balance = m_player.gameObject.AddComponent<HeroBalanceController>();
		// Starts empty so each AddHero call can append one entry.
		m_balance.m_heroes = new HeroBalanceController.HeroStats[0];
		UpgradeBalanceController costs = m_player.gameObject.AddComponent<UpgradeBalanceController>();
		// The sheet test expects a level 2 hero's level cost to be the second stats entry, 200.
		// The single active entry is 300.
		costs.m_statsCosts = new[] { 100, 200 };
		costs.m_activeCosts = new[] { 300 };
		costs.m_passiveCosts = new[] { 50 };
		// Gold has to be registered as a resource before any test can give it.
		EngineHost.RegisterResource("InventoryItems/Gold", EngineHost.MakePrefab("Gold").AddComponent<InventoryItem>().gameObject);

		m_training = new GameObject("Training").AddComponent<TrainingManager>();
		m_training.m_characterLevelTrainingTime = 7200;
		m_training.m_activeLevelTrainingTime = 600;
		m_training.m_passiveLevelTrainingTime = 60;
		// The menu starts closed; the sheet test checks that it opens only on the level-up tap.
		GameObject menu = m_training.m_trainingMenu = new GameObject("TrainingMenu");
		menu.SetActive(false);
		m_training.m_instructionText = menu.AddComponent<TextMeshProUGUI>();
		m_training.m_slotViews = new TrainingManager.TrainingSlotView[3];
		for (int i = 0; i < 3; i++)
		{
			// Each slot has a portrait and a countdown under the menu. The label sits on the
			// countdown's own object, so Text can read the remaining time from it.
			GameObject countDown = Child(menu, "CountDown");
			countDown.AddComponent<TextMeshProUGUI>();
			m_training.m_slotViews[i] = new TrainingManager.TrainingSlotView { m_portrait = Child(menu, "Portrait").AddComponent<Image>(), m_countDown = countDown.AddComponent<CountDownToFinishTraining>() };
		}

		// The notification prefab gets an Animator, and its view fields are filled, so each
		// spawned copy has labels to write to.
		GameObject notification = EngineHost.MakePrefab("LevelUp");
		notification.AddComponent<Animator>();
		Fill(notification.AddComponent<LevelUpNotificationManager>());
		m_spawner = new GameObject("Spawner").AddComponent<LevelUpNotificationSpawner>();
		m_spawner.m_levelUpNotificationPrefab = notification;
		m_spawner.m_trainingManager = m_training;
		// The spawner and the training manager reference each other.
		m_training.m_levelUpNotificationSpawner = m_spawner;
	}

	/// <summary>Gives each unset view field a child: for a GameObject, with a text, image, button and animator.</summary>
	static void Fill(Component script)
	{
		// Only public fields are visited. A field that is already set, or whose type is neither a
		// Component nor a GameObject, is skipped. Each new child is named after its field.
		foreach (FieldInfo field in script.GetType().GetFields())
		{
			bool isComponent = typeof(Component).IsAssignableFrom(field.FieldType);
			if (field.GetValue(script) != null || (!isComponent && field.FieldType != typeof(GameObject)))
			{
				continue;
			}
			GameObject part = Child(script.gameObject, field.Name);
			if (isComponent)
			{
				field.SetValue(script, part.AddComponent(field.FieldType));
				continue;
			}
			part.AddComponent<TextMeshProUGUI>();
			part.AddComponent<Image>();
			part.AddComponent<Button>();
			part.AddComponent<Animator>();
			field.SetValue(script, part);
		}
	}

	static string Text(GameObject part)
	{
		return part.GetComponent<TextMeshProUGUI>().text;
	}

	static void Tap(GameObject button)
	{
		// Invokes the click listeners directly, with no pointer event.
		button.GetComponent<Button>().onClick.Invoke();
	}

	/// <summary>A hero's item prefab with its model; an owned hero is given and its inventory item returned.</summary>
	HeroItem AddHero(string name, int level, bool owned = true)
	{
		// The model's name is upper-cased, while its portrait sprite keeps the plain name; tests
		// identify heroes on cards and slots by that sprite name.
		Hero model = EngineHost.MakePrefab(name).AddComponent<Hero>();
		model.m_name = name.ToUpper();
		model.m_portraitImage = new Sprite { name = name };
		HeroItem item = EngineHost.MakePrefab(name).AddComponent<HeroItem>();
		item.m_heroPrefab = model;
		item.m_characterLevel = level;
		// The item and the model are separate prefabs with the same name, and only the item is
		// registered, under the heroes path.
		EngineHost.RegisterResource("InventoryItems/Heroes/" + name, item.gameObject);
		m_balance.m_heroes = m_balance.m_heroes.Append(new HeroBalanceController.HeroStats { name = name, attack = s_attack, health = s_health }).ToArray();
		// An unowned hero returns the registered prefab's item. An owned hero is given and then
		// looked up through the inventory, which is the object the screens are expected to hold.
		if (!owned)
		{
			return item;
		}
		m_inventory.GiveItem(name, 1);
		return m_inventory.GetItemInfo<HeroItem>(name);
	}

	/// <summary>
	/// Returns the gear's name, which is what a hero's equipment slot fields store.
	/// </summary>
	string Gear(string name, int damage, int health)
	{
		EquipmentItem gear = EngineHost.MakePrefab(name).AddComponent<EquipmentItem>();
		gear.m_itemDamage = damage;
		gear.m_itemHealth = health;
		gear.m_itemImage = new Sprite { name = name };
		EngineHost.RegisterResource("InventoryItems/Equipment/" + name, gear.gameObject);
		m_inventory.GiveItem(name, 1);
		return name;
	}

	static void Train(HeroItem hero, Upgrade type, int secondsAgo)
	{
		// Backdating the send time leaves the type's training time minus secondsAgo still to run.
		// No training slot is set here.
		hero.timeSentToUpgrade = TrainingManager.GetCurrentTimestamp() - secondsAgo;
		hero.upgradeType = type;
	}

	/// <summary>The sheet sits two levels down, as the insufficient-gold notice goes to its grandparent.</summary>
	CharacterSheetManager Sheet()
	{
		GameObject sheetObject = Child(Child(new GameObject("Canvas"), "SheetPanel"), "Sheet");
		// The object stays inactive while its component is added and wired. Unity defers Awake and
		// OnEnable on an inactive object until it is activated, which happens below once every
		// field is set.
		sheetObject.SetActive(false);
		CharacterSheetManager sheet = sheetObject.AddComponent<CharacterSheetManager>();
		sheet.m_trainingManager = m_training;
		m_training.m_characterSheet = sheet;
		sheet.m_buyCharacterManager = new GameObject("Buy").AddComponent<BuyCharacterManager>();
		sheet.m_buyCharacterManager.m_heroDisplayPoint = new GameObject("Display").transform;
		Fill(sheet);
		// Adds three icons under each of the two item parts. Tests read the third one, child index
		// 2, for the equipped gear's sprite.
		for (int i = 0; i < 6; i++)
		{
			Child(i < 3 ? sheet.m_item0 : sheet.m_item1, "Icon").AddComponent<Image>();
		}
		sheet.m_trainingTimeRemaining.AddComponent<CountDownToFinishTraining>();
		sheet.m_upgradeLog.AddComponent<UpgradeLogManager>();
		sheetObject.SetActive(true);
		return sheet;
	}

	CharacterSelectionManager Selection(CharacterSheetManager sheet)
	{
		// The Portrait child is created before Fill adds the other parts, so it is the first Image
		// found under a card.
		GameObject card = EngineHost.MakePrefab("Card");
		card.AddComponent<Button>();
		Child(card, "Portrait").AddComponent<Image>();
		Child(card, "CardGradient").AddComponent<Image>();
		CharacterSelectPanel panel = card.AddComponent<CharacterSelectPanel>();
		Fill(panel);
		panel.inTrainingButton.AddComponent<CountDownToFinishTraining>();

		GameObject cards = new GameObject("Cards");
		// This is the same deferral as in Sheet: the manager starts only after all its references
		// are set.
		cards.SetActive(false);
		cards.AddComponent<GridLayoutGroup>().spacing = new Vector2(10, 20);
		cards.AddComponent<RectTransform>();
		cards.AddComponent<ScaleForScrollRect>();
		CharacterSelectionManager selection = cards.AddComponent<CharacterSelectionManager>();
		selection.m_panel = card;
		selection.m_characterSheetManager = sheet.gameObject;
		selection.m_characterSelectionCanvas = new GameObject("SelectionCanvas");
		selection.m_characterSheetCanvas = new GameObject("SheetCanvas");
		selection.m_itemSheetCanvas = new GameObject("ItemCanvas");
		selection.m_trainingManager = m_training;
		selection.m_buyCharacterManager = sheet.m_buyCharacterManager;
		cards.SetActive(true);
		return selection;
	}

	static CharacterSelectPanel Card(CharacterSelectionManager selection, int index)
	{
		return selection.transform.GetChild(index).GetComponent<CharacterSelectPanel>();
	}

	[Fact]
	public void SelectionScreenShowsSortedCardsAndOpensSheets()
	{
		// The archer is level 2 with gear giving 3 attack and -500 health. The knight is level 4
		// and in training for 10 s, but holds no slot. The mage and the rogue are not owned.
		HeroItem archer = AddHero("Archer", 2);
		archer.m_equipmentSlot0 = Gear("Cursed", 3, -500);
		HeroItem knight = AddHero("Knight", 4);
		Train(knight, Upgrade.CharacterLevel, 10);
		HeroItem mage = AddHero("Mage", 1, false);
		HeroItem rogue = AddHero("Rogue", 1, false);
		CharacterSelectionManager selection = Selection(Sheet());

		// Owned heroes come first, higher level first, followed by the unowned ones in the order
		// shown.
		string[] order = { "Knight", "Archer", "Rogue", "Mage" };
		for (int i = 0; i < 4; i++)
		{
			Assert.Equal(order[i], Card(selection, i).GetComponentInChildren<Image>().sprite.name);
		}
		Assert.Equal(new Vector2(210, 220), selection.GetComponent<RectTransform>().sizeDelta);

		CharacterSelectPanel archerCard = Card(selection, 1);
		Assert.Equal("2", archerCard.characterLevel.text);
		// 12 attack at level 2 plus the gear's 3 gives 15. 110 health minus 500 would be -390, yet
		// the card is expected to show 1.
		Assert.Equal("15", archerCard.characterStrength.text);
		Assert.Equal("1", archerCard.characterHP.text);
		Assert.False(archerCard.inTrainingButton.activeSelf);

		CharacterSelectPanel rogueCard = Card(selection, 2);
		// An unowned hero's card image is expected to be tinted dark grey.
		Assert.Equal((Color)new Color32(50, 50, 50, 255), rogueCard.GetComponentInChildren<Image>().color);
		Assert.True(rogueCard.buyNowButton.activeSelf);

		// The knight had lost its slot: it is put back, and its card counts down.
		GameObject inTraining = Card(selection, 0).inTrainingButton;
		Assert.True(inTraining.activeSelf);
		Assert.Equal(0, m_player.HeroInTraining("Knight"));

		// A second buy sheet replaces the model; next, next (wraps), previous, previous (wraps), previous from an owned hero.
		BuyCharacterManager buy = selection.m_buyCharacterManager;
		Tap(Card(selection, 3).buyNowButton);
		Tap(rogueCard.buyNowButton);
		Assert.Same(rogue, buy.activeHero);
		selection.LoadNextUnownedHero(false);
		Assert.Same(mage, buy.activeHero);
		selection.LoadNextUnownedHero(false);
		Assert.Same(rogue, buy.activeHero);
		selection.LoadNextUnownedHero(true);
		Assert.Same(mage, buy.activeHero);
		selection.LoadNextUnownedHero(true);
		Assert.Same(rogue, buy.activeHero);
		selection.LoadNextUnownedHero(knight, true);
		Assert.Same(mage, buy.activeHero);
		EngineHost.RunFrame();
		// The knight started CharacterLevel training 10 s ago, so 7190 s (01:59:50) remain, and
		// its card counts down from 01:59.
		Assert.StartsWith("01:59:", Text(inTraining));
		Transform display = buy.m_heroDisplayPoint;
		// After two buy taps, only one model remains under the display point: the last one loaded.
		Assert.Equal(1, display.childCount);
		Assert.Equal("MAGE", display.GetChild(0).GetComponent<Hero>().m_name);

		Tap(archerCard.gameObject);
		// Tapping an owned card loads that hero into the sheet and shows the sheet canvas.
		Assert.Same(archer, selection.m_characterSheetManager.GetComponent<CharacterSheetManager>().activeCharacter);
		Assert.True(selection.m_characterSheetCanvas.activeSelf);
	}

	[Fact]
	public void CharacterSheetShowsTheHeroAndOpensTrainingOrAsksForGold()
	{
		HeroItem archer = AddHero("Archer", 2);
		archer.m_equipmentSlot0 = Gear("Cursed", 3, -500);
		archer.m_passiveAbilityLevel = 3;
		HeroItem knight = AddHero("Knight", 4);
		Train(knight, Upgrade.ActiveLevel, 10);
		m_player.m_trainingSlots[0] = "Knight";
		m_inventory.GiveItem("Gold", 250);
		// The knight is at both ability caps and wears gear that the inventory does not hold.
		knight.m_activeAbilityLevel = 6;
		knight.m_passiveAbilityLevel = 6;
		EquipmentItem blade = EngineHost.MakePrefab("Blade").AddComponent<EquipmentItem>();
		blade.m_itemDamage = 4;
		EngineHost.RegisterResource("InventoryItems/Equipment/Blade", blade.gameObject);
		knight.m_equipmentSlot1 = "Blade";
		CharacterSheetManager sheet = Sheet();
		sheet.LoadCharacterSheet("Archer");

		// The sheet shows the same stats as the card. The next-level gains are the array steps
		// from level 2 to 3, 15-12 = 3 and 125-110 = 15, and the level costs the second stats
		// entry, 200.
		Assert.Equal("2", Text(sheet.m_characterLevel));
		Assert.Equal("15", Text(sheet.m_currentStrength));
		Assert.Equal("1", Text(sheet.m_currentHealth));
		Assert.Equal("+3", Text(sheet.m_nextLevelExtraStrength));
		Assert.Equal("+15", Text(sheet.m_nextLevelExtraHealth));
		Assert.Equal("200", Text(sheet.m_nextLevelUnlockCost));
		Assert.Equal("300", Text(sheet.m_activeNextLevelCost));
		Assert.Equal("ARCHER_ACTIVE_ABILITYDESCRIPTION", Text(sheet.m_activeText));
		// The archer's passive is at level 3, so the next description is for level 4.
		Assert.Equal("Next level: ARCHER_NEXTPASSIVE_LVL4", Text(sheet.m_passiveNextLevelDescription));
		Assert.Equal(0.521f, sheet.m_passivePips.transform.localScale.x);
		Image gearIcon = sheet.m_item0.transform.GetChild(2).GetComponent<Image>();
		Assert.True(gearIcon.enabled);
		Assert.Equal("Cursed", gearIcon.sprite.name);
		Assert.False(sheet.m_item1.transform.GetChild(2).GetComponent<Image>().enabled);

		Tap(sheet.m_activeInfoButton);
		// The upgrade log lists all six active levels, with the first line in bold.
		Assert.StartsWith("ARCHER_ACTIVE_NAME\n<b>1. ARCHER_NEXTACTIVE_LVL1</b>\n2. ARCHER_NEXTACTIVE_LVL2\n", Text(sheet.m_upgradeLog));
		Assert.EndsWith("\n6. ARCHER_NEXTACTIVE_LVL6", Text(sheet.m_upgradeLog));

		// The knight, first by level, is in training: the sheet counts down to its end.
		sheet.LoadNextCharacter();
		Assert.Same(knight, sheet.activeCharacter);
		EngineHost.RunFrame();
		// The knight's active training was sent 10 s ago against 600 s, leaving 590 s (00:09:50).
		// Its strength is 20 at level 4 plus the blade's 4, even though the inventory does not
		// hold the blade.
		Assert.StartsWith("00:09:", Text(sheet.m_trainingTimeRemaining));
		Assert.Equal("24", Text(sheet.m_currentStrength));
		// With the knight at both caps, its next-level parts are hidden; the archer, below the
		// caps, shows both.
		Assert.False(sheet.m_activeNextLevel.activeSelf);
		sheet.LoadPreviousCharacter();
		Assert.Same(archer, sheet.activeCharacter);
		Assert.True(sheet.m_activeNextLevel.activeSelf && sheet.m_passiveNextLevel.activeSelf);

		// The active ability costs 300 of the 250 gold; the level costs 200.
		Tap(sheet.m_activeAbilityButton);
		// 300 is more than the 250 gold held, so a notice is added beside SheetPanel under the
		// canvas, giving it two children, and the menu stays shut.
		Assert.Equal(2, sheet.transform.parent.parent.childCount);
		Assert.False(m_training.m_trainingMenu.activeSelf);
		Tap(sheet.m_levelUpButton);
		Assert.True(m_training.m_trainingMenu.activeSelf);
		Assert.Equal("Train to raise your hero's level.", m_training.m_instructionText.text);
		EngineHost.RunFrame();
		// Slot 0 shows the knight placed directly in m_trainingSlots. Slot 1 is empty, so its
		// portrait is disabled.
		Assert.Equal("Knight", m_training.m_slotViews[0].m_portrait.sprite.name);
		Assert.StartsWith("00:09:", Text(m_training.m_slotViews[0].m_countDown.gameObject));
		Assert.False(m_training.m_slotViews[1].m_portrait.enabled);

		// Too little gold for the active ability, then a taken slot: nothing changes.
		m_training.upgradeType = Upgrade.ActiveLevel;
		m_training.SendHeroToTraining(1);
		Tap(sheet.m_levelUpButton);
		m_training.SendHeroToTraining(0);
		Assert.Equal(0, archer.timeSentToUpgrade);

		// A free slot takes the level's 200 gold; the sheet shows the archer in training. Once there, a send does nothing.
		m_training.SendHeroToTraining(1);
		// 250 minus the level cost of 200 leaves 50.
		Assert.Equal(50, m_inventory.GetItemCount("Gold"));
		m_inventory.GiveItem("Gold", 200);
		// The archer already holds slot 1, so this send is refused and slot 2 stays null even with
		// gold available.
		m_training.SendHeroToTraining(2);
		Assert.Equal(new[] { "Knight", "Archer", null }, m_player.m_trainingSlots);
		Assert.Equal(Upgrade.CharacterLevel, archer.upgradeType);
		Assert.True(sheet.m_inTrainingNotification.activeSelf);
		EngineHost.RunFrame();
		// The archer was just sent with 7200 s to go, and a second may or may not pass before the
		// frame, so either text is accepted.
		Assert.Matches("^(02:00:00|01:59:)", Text(sheet.m_trainingTimeRemaining));
		Assert.Equal("Archer", m_training.m_slotViews[1].m_portrait.sprite.name);

		// After three loads, one tap on the to-training button opens the menu once.
		int opened = 0;
		GameEventBroadcaster.StartListening(GameEventTrigger.OnTrainingMenuOpened, (sender, args) => opened++);
		sheet.LoadCharacterSheet();
		sheet.LoadCharacterSheet();
		Tap(sheet.m_levelUpToTrainingButton);
		// Loading the sheet three times must not leave the to-training button with its listener
		// registered more than once.
		Assert.Equal(1, opened);
	}

	[Fact]
	public void FinishedTrainingsAreCompletedAndShownOneAtATime()
	{
		// The archer was sent 7201 s ago for a level (7200 s), and the knight 61 s ago for its
		// passive (60 s), so both have finished when the first frame runs.
		HeroItem archer = AddHero("Archer", 2);
		archer.m_equipmentSlot0 = Gear("Sword", 2, 5);
		Train(archer, Upgrade.CharacterLevel, 7201);
		HeroItem knight = AddHero("Knight", 4);
		knight.m_passiveAbilityLevel = 2;
		Train(knight, Upgrade.PassiveLevel, 61);
		m_player.m_trainingSlots[0] = "Archer";
		m_player.m_trainingSlots[2] = "Knight";
		// Opening the menu and filling its slots lets the next frame's update check them for
		// finished training.
		m_training.SetTrainingMenuStatus(true);
		m_training.SetTrainingSlots();

		EngineHost.RunFrame();
		Assert.False(m_training.m_slotViews[0].m_portrait.enabled);
		Assert.Equal(0, archer.timeSentToUpgrade);
		Assert.Equal(Upgrade.None, archer.upgradeType);
		Assert.Null(m_player.m_trainingSlots[0]);
		LevelUpNotificationManager first = m_spawner.GetComponentInChildren<LevelUpNotificationManager>();
		// The archer is now level 3: 125 health plus the sword's 5 gives 130, and 15 attack plus 2
		// gives 17. The +15 and +3 match the step just taken from level 2.
		Assert.Equal("3", first.m_currentLevel.Text);
		Assert.Equal("130", first.m_currentHP.Text);
		Assert.Equal("+15", first.m_nextHP.Text);
		Assert.Equal("17", first.m_currentStrength.Text);
		Assert.Equal("+3", first.m_nextStrength.Text);

		// The knight's training waits until the first notification is dismissed.
		EngineHost.RunFrame();
		// While the first notification is not yet dismissed, another frame still leaves only one
		// notification.
		Assert.Equal(1, m_spawner.transform.childCount);
		first.UpdateTrainingManager();
		LevelUpNotificationManager second = m_spawner.transform.GetChild(1).GetComponent<LevelUpNotificationManager>();
		Assert.True(second.m_abilityLevelContainer.activeSelf);
		Assert.Equal("PASSIVE ABILITY:\nKNIGHT_PASSIVE_NAME", second.m_abilityName.Text);
		// The knight's passive went from level 2 to level 3.
		Assert.Equal("KNIGHT_NEXTPASSIVE_LVL3", second.m_abilityUpgradeDescription.Text);

		// Dismissed with none left, a training that ends later is shown by itself.
		second.UpdateTrainingManager();
		// 601 s ago against 600 s means finished; with no notification pending, one frame is
		// enough for a third to appear.
		Train(archer, Upgrade.ActiveLevel, 601);
		m_player.m_trainingSlots[0] = "Archer";
		EngineHost.RunFrame();
		Assert.Equal(3, m_spawner.transform.childCount);
	}

	[Fact]
	public void TrainingEndsAtTheSendTimePlusTheTimeForItsType()
	{
		AddHero("Archer", 1).timeSentToUpgrade = 1000;
		Upgrade[] types = { Upgrade.CharacterLevel, Upgrade.ActiveLevel, Upgrade.PassiveLevel };
		// With a send time of 1000, the end times are 1000+7200, 1000+600 and 1000+60.
		Assert.Equal(new[] { 8200, 1600, 1060 }, types.Select(type => TrainingManager.GetTrainingEndTime("Archer", type)));

		// A countdown past its end shows zero.
		GameObject countDown = new GameObject("CountDown");
		countDown.AddComponent<TextMeshProUGUI>();
		// A target time of 1000 is long past, and the display is expected to stop at zero rather
		// than go negative.
		countDown.AddComponent<CountDownToFinishTraining>().targetTime = 1000;
		EngineHost.RunFrame();
		Assert.Equal("00:00:00", countDown.GetComponent<TextMeshProUGUI>().text);
	}

	[Fact]
	public void AHeroIsPutQuietlyInTheFirstFreeSlotOnlyOnce()
	{
		HeroItem archer = AddHero("Archer", 1);
		HeroItem knight = AddHero("Knight", 1);
		HeroItem rogue = AddHero("Rogue", 1);
		archer.timeSentToUpgrade = 1000;
		// Slot 0 holds a hero that was never added. Slots holding an empty string or null are
		// expected to count as free.
		m_player.m_trainingSlots = new[] { "Mage", "", null };

		m_training.AttemptToAddToSlotDiscreetly(Upgrade.ActiveLevel, archer);
		// The archer already has a slot, so this second call changes neither its slot nor its
		// type.
		m_training.AttemptToAddToSlotDiscreetly(Upgrade.PassiveLevel, archer);
		m_training.AttemptToAddToSlotDiscreetly(Upgrade.PassiveLevel, knight);
		// No free slot is left for the rogue, so its type stays None.
		m_training.AttemptToAddToSlotDiscreetly(Upgrade.CharacterLevel, rogue);

		Assert.Equal(new[] { "Mage", "Archer", "Knight" }, m_player.m_trainingSlots);
		Assert.Equal(Upgrade.ActiveLevel, archer.upgradeType);
		Assert.Equal(Upgrade.PassiveLevel, knight.upgradeType);
		Assert.Equal(Upgrade.None, rogue.upgradeType);
		// Placing a hero in a slot keeps its existing send time.
		Assert.Equal(1000, archer.timeSentToUpgrade);
	}
}
