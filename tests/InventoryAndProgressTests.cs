/*
 * Tests the inventory, the player's info and party, and the balance data through the menus and
 * room objects that read them. The constructor creates the inventory and a player with a party,
 * and registers five item prefabs by path. Helpers build hero prefabs with health and two
 * three-level ability lists, and read which ability level is active. Each test adds the components
 * under test, runs frames or calls their entry points, then checks badges, field text, spawned
 * heroes, scene names, opened URLs or lookups.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static RoomScene;

/// <summary>
/// The inventory, the player's info and party, and the balance tables, as the menus and rooms use them.
/// </summary>
public class InventoryAndProgressTests : SceneTest
{
	readonly InventoryManager m_inventory;
	readonly PlayerInfo m_player;

	public InventoryAndProgressTests()
	{
		m_inventory = new GameObject("Inventory").AddComponent<InventoryManager>();
		m_player = new GameObject("Player").AddComponent<PlayerInfo>();
		m_player.gameObject.AddComponent<HeroParty>();
		Item<InventoryItem>("InventoryItems/Gold");
		Item<CollectableItem>("InventoryItems/Chest");
		Item<HeroItem>("InventoryItems/Heroes/Knight");
		Item<HeroItem>("InventoryItems/Heroes/Mage");
		Item<EquipmentItem>("InventoryItems/Equipment/Sword");
	}

	/// <summary>Registers an item prefab (with its GameEventResponder) under the path; its name is the last part.</summary>
	static T Item<T>(string path) where T : InventoryItem
	{
		// The prefab is named after the text following the last slash, for example "Knight" from
		// "InventoryItems/Heroes/Knight". A path with no slash gives -1 + 1 = 0, so the whole path
		// is used.
		GameObject prefab = EngineHost.MakePrefab(path.Substring(path.LastIndexOf('/') + 1));
		prefab.AddComponent<GameEventResponder>();
		EngineHost.RegisterResource(path, prefab);
		return prefab.AddComponent<T>();
	}

	/// <summary>A hero prefab with a Character, a HealthComponent of 10 and three levels of active and passive abilities.</summary>
	static Hero HeroPrefab(string name)
	{
		GameObject prefab = EngineHost.MakePrefab(name);
		Hero hero = prefab.AddComponent<Hero>();
		prefab.AddComponent<Character>();
		HealthComponent health = prefab.AddComponent<HealthComponent>();
		// The spawn test subtracts its initial damage from this maximum of 10.
		health.m_maxHealth = 10;
		health.m_isImmortal = true;
		health.m_deathSoundPrimary = new AudioClip();
		foreach (AbilityComponent.AbilityType type in new[] { AbilityComponent.AbilityType.Active, AbilityComponent.AbilityType.Passive })
		{
			LeveledAbilityList list = prefab.AddComponent<LeveledAbilityList>();
			list.m_abilityType = type;
			// Each list holds three level objects named by ability type and level, such as Active1
			// to Active3.
			list.m_abilityLevels = new[] { Child(prefab, type + "1"), Child(prefab, type + "2"), Child(prefab, type + "3") };
		}
		return hero;
	}

	static int ActiveLevel(LeveledAbilityList list)
	{
		// The level is the index of the first active level object plus one. With none active,
		// FindIndex returns -1 and the result is 0.
		return System.Array.FindIndex(list.m_abilityLevels, a => a.activeSelf) + 1;
	}

	[Fact]
	public void MainMenuBadgesShowUnopenedChestsAndHeroesThatCanAffordAnUpgrade()
	{
		UpgradeBalanceController costs = m_player.gameObject.AddComponent<UpgradeBalanceController>();
		costs.m_statsCosts = new[] { 100 };
		costs.m_activeCosts = new[] { 50 };
		costs.m_passiveCosts = new[] { 80 };
		// Items given with an amount of 0 exist in the inventory, yet both badges must stay
		// hidden.
		m_inventory.GiveItem("Gold", 0);
		m_inventory.GiveItem("Chest", 0);
		m_inventory.GiveItem("Knight", 1);
		m_inventory.GiveItem("Mage", 0);
		GameObject chests = new GameObject("Chests");
		SuperTextMesh chestText = Child(chests, "Count").AddComponent<SuperTextMesh>();
		GameObject heroes = new GameObject("Heroes");
		SuperTextMesh heroText = Child(heroes, "Count").AddComponent<SuperTextMesh>();
		MainMenuController menu = new GameObject("Menu").AddComponent<MainMenuController>();
		menu.m_unopenedChestNotification = chests;
		menu.m_heroesReadyToTrain = heroes;
		EngineHost.RunFrame();
		Assert.False(chests.activeSelf);
		Assert.False(heroes.activeSelf);

		m_inventory.GiveItem("Chest", 2);
		// Two chests show the chest badge. 60 gold covers the active cost of 50 but not the
		// passive 80 or the stats 100, and only the knight is owned, so one hero is counted. The
		// badges update without running another frame.
		m_inventory.GiveItem("Gold", 60);

		Assert.True(chests.activeSelf);
		Assert.Equal("2 Unopened", chestText.Text);
		Assert.True(heroes.activeSelf);
		Assert.Equal("1 Heroes", heroText.Text);
	}

	[Fact]
	public void CurrentRoomInputShowsTheClampedRoomAndIgnoresText()
	{
		m_player.m_unlockedRooms = 3;
		m_player.SetCurrentRoomIndex(2);
		GameObject box = new GameObject("RoomBox");
		InputField field = box.AddComponent<InputField>();
		InputCurrentRoom input = box.AddComponent<InputCurrentRoom>();
		field.onEndEdit.AddListener(input.InputCurrentRoomIndex);
		EngineHost.RunFrame();
		Assert.Equal("2", field.text);

		// With 3 unlocked rooms, 9 becomes 3 and -4 becomes 0. Text that is not a number leaves
		// both the field and the current room at 0.
		field.onEndEdit.Invoke("9");
		Assert.Equal("3", field.text);
		field.onEndEdit.Invoke("-4");
		Assert.Equal("0", field.text);
		field.onEndEdit.Invoke("two");

		Assert.Equal("0", field.text);
		Assert.Equal(0, m_player.currentRoom);
	}

	[Fact]
	public void SpawnPointCreatesThePartyMemberAndRemovesItself()
	{
		Player owner = m_player.gameObject.AddComponent<Player>();
		HeroParty party = m_player.GetComponent<HeroParty>();
		party.SetHero(0, HeroPrefab("Knight"));
		m_inventory.GiveItem("Knight", 1);
		m_inventory.GetItemInfo<HeroItem>("Knight").m_activeAbilityLevel = 2;
		Hero spawned = null;
		GameEventBroadcaster.StartListening(GameEventTrigger.OnHeroSpawned, (sender, args) => spawned = (Hero)args["hero"]);
		HeroSpawnPoint point = new GameObject("Spawn0").AddComponent<HeroSpawnPoint>();
		point.transform.position = new Vector3(2, 3, 0);
		point.m_initialDamage = 4;
		point.m_passiveLevelOverride = 3;
		HeroSpawnPoint empty = new GameObject("Spawn1").AddComponent<HeroSpawnPoint>();
		empty.m_partyMemberIndex = 1;

		// Two frames let each spawn point create its hero and remove itself. The second point has
		// no hero at party index 1 and is removed as well.
		EngineHost.RunFrames(2);

		Assert.Equal("Knight", spawned.name);
		Assert.Equal(new Vector3(2, 3, 0), spawned.transform.position);
		Assert.Same(owner, spawned.GetComponent<Character>().owner);
		// 10 maximum health minus the initial damage of 4 leaves 6. Active level 2 comes from the
		// inventory item, and passive level 3 from the point's override.
		Assert.Equal(6, spawned.GetComponent<HealthComponent>().currentHealth);
		Assert.Equal(2, ActiveLevel(spawned.activatedAbilityList));
		Assert.Equal(3, ActiveLevel(spawned.pasiveAbilityList));
		// Unity's overloaded equality makes a destroyed component compare equal to null.
		Assert.True(point == null);
		Assert.True(empty == null);
	}

	[Fact]
	public void RoomLoaderGivesDoorTypesAndLoadsTheCurrentRoomOrPartySelect()
	{
		RoomLoader loader = new GameObject("Loader").AddComponent<RoomLoader>();
		HeroParty defaults = loader.gameObject.AddComponent<HeroParty>();
		defaults.m_hero0 = EngineHost.MakePrefab("Knight").AddComponent<Hero>();
		loader.m_rooms.AddRange(new[] { "Room0", "Room1", "BL_Boss", "Room3" });
		m_player.m_unlockedRooms = 2;
		// There are four rooms and two unlocked. -1 and 5 are out of range, 4 (one past the last
		// room) is Last, 3 lies past the unlocked count and is Locked, 2 (the room named BL_Boss)
		// is Boss, and 1 is Normal.
		Assert.Equal(RoomLoader.DoorType.None, loader.GetDoorType(-1));
		Assert.Equal(RoomLoader.DoorType.None, loader.GetDoorType(5));
		Assert.Equal(RoomLoader.DoorType.Last, loader.GetDoorType(4));
		Assert.Equal(RoomLoader.DoorType.Locked, loader.GetDoorType(3));
		Assert.Equal(RoomLoader.DoorType.Boss, loader.GetDoorType(2));
		Assert.Equal(RoomLoader.DoorType.Normal, loader.GetDoorType(1));

		// In the tutorial the default party is set and the room loads.
		m_inventory.GiveItem("Knight", 5);
		m_player.SetCurrentRoomIndex(1);
		// Here room 1 counts as a tutorial room, and the loader's default party is copied to the
		// player before the room loads.
		loader.LoadCurrentRoom();
		Assert.Equal("Room1", SceneManager.GetActiveScene().name);
		Assert.Same(defaults.m_hero0, m_player.GetComponent<HeroParty>().m_hero0);

		// After the tutorial, more than four heroes go to party select.
		loader.m_numberOfTutorialLevels = 1;
		// With one tutorial level, room 1 is past the tutorial, and five knights exceed the limit
		// of four, so party select loads.
		loader.LoadCurrentRoom();
		Assert.Equal("PartySelect", SceneManager.GetActiveScene().name);

		// With four heroes or fewer the room loads directly.
		m_inventory.GetItem("Knight").currentAmount = 4;
		loader.LoadCurrentRoom();
		Assert.Equal("Room1", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void LeaveReviewPromptShowsOnceAndOpensTheStoreForThePlatform()
	{
		GameObject prefab = EngineHost.MakePrefab("Review");
		GameObject panel = Child(prefab, "Panel");
		panel.AddComponent<Animator>();
		LeaveReviewNotification notification = panel.AddComponent<LeaveReviewNotification>();
		notification.m_loadStorefrontButton = Child(panel, "Button").AddComponent<Button>();
		GameObject menu = new GameObject("Menu");
		m_player.m_unlockedRooms = 3;
		m_player.hasCompletedLevelSinceOpen = true;
		for (int i = 0; i < 2; i++)
		{
			// Each spawner is added under the same menu and given a frame; only one notification
			// is expected across both.
			LeaveReviewSpawner spawner = Child(menu, "Spawner").AddComponent<LeaveReviewSpawner>();
			spawner.m_reviewPrefab = prefab;
			spawner.m_levelNumber = 3;
			spawner.m_googlePlayStorefront = "google";
			spawner.m_iOSAppStore = "ios";
			EngineHost.RunFrame();
		}

		LeaveReviewNotification[] shown = menu.GetComponentsInChildren<LeaveReviewNotification>();
		Assert.Single(shown);
		Assert.Equal("NotificationIn", shown[0].GetComponent<Animator>().currentState);
		Button button = shown[0].m_loadStorefrontButton;
		// The same button opens the storefront string set for whichever platform is current.
		EngineHost.SetPlatform(RuntimePlatform.Android);
		button.onClick.Invoke();
		Assert.Equal("google", Application.lastOpenedURL);
		EngineHost.SetPlatform(RuntimePlatform.IPhonePlayer);
		button.onClick.Invoke();
		Assert.Equal("ios", Application.lastOpenedURL);
	}

	[Theory]
	[InlineData("Axe")]
	[InlineData("")]
	[InlineData(null)]
	public void GetItemInfoOfTypeIsNullForAMissingOrEmptyName(string itemName)
	{
		m_inventory.GiveItem("Sword", 1);
		// An unknown, empty or null name gives null, while the Sword that was given is still
		// found.
		Assert.Null(m_inventory.GetItemInfo<EquipmentItem>(itemName));
		Assert.NotNull(m_inventory.GetItemInfo<EquipmentItem>("Sword"));
	}

	[Fact]
	public void CreateInventoryItemIsNullForAnUnknownName()
	{
		// A failed create adds nothing: the count stays 0 and the inventory holds no items of any
		// type.
		Assert.Null(m_inventory.CreateInventoryItem("Axe"));
		Assert.Equal(0, m_inventory.GetItemCount("Axe"));
		Assert.Empty(m_inventory.GetAllItemsOfType<InventoryItem>());
	}
}
