// Plays the engine's part for one short session: builds in code what the engine would load from the
// scenes (the player's object, the main menu with the character selection screen, one room), runs
// frames, delivers a tap and a contact as the engine would, and prints what each step shows.
// The art is blank placeholders. The engine stand-in logs exceptions thrown inside messages to
// Debug.errors, so every step ends with a check that stops the program with code 1 on an error.
using System;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

static class Program
{
	static int Main()
	{
		// The player's object: it outlives the scenes. HeroSpawnPoint makes the spawned heroes owned by
		// the Player beside the HeroParty, so the human Player is on this object too.
		GameObject playerObject = new GameObject("Player");
		playerObject.AddComponent<PlayerInfo>();
		HeroParty party = playerObject.AddComponent<HeroParty>();
		Player human = playerObject.AddComponent<Player>();
		InventoryManager inventory = playerObject.AddComponent<InventoryManager>();
		HeroBalanceController heroStats = playerObject.AddComponent<HeroBalanceController>();
		heroStats.m_heroes = new[]
		{
			Stats("Knight", new[] { 10, 12, 15, 19 }, new[] { 100, 110, 125, 145 }),
			Stats("Archer", new[] { 12, 14, 17, 21 }, new[] { 80, 88, 98, 110 }),
		};
		UpgradeBalanceController costs = playerObject.AddComponent<UpgradeBalanceController>();
		costs.m_statsCosts = new[] { 100, 150, 200, 300 };
		costs.m_activeCosts = new[] { 80, 120 };
		costs.m_passiveCosts = new[] { 60, 90 };

		Item<InventoryItem>("InventoryItems/Gold");
		Item<CollectableItem>("InventoryItems/Chest");
		inventory.GiveItem("Gold", 120);
		inventory.GiveItem("Chest", 2);
		party.m_hero0 = AddHero("Knight", 3, true);
		party.m_hero1 = AddHero("Archer", 2, true);
		AddHero("Mage", 1, false);
		Check("loading the player's object");

		// The main menu scene: the badges and the character selection screen, loaded all at once.
		GameObject menu = SceneRoot("MainMenu");
		MainMenuController menuController = menu.AddComponent<MainMenuController>();
		menuController.m_unopenedChestNotification = Badge(menu, "ChestBadge");
		menuController.m_heroesReadyToTrain = Badge(menu, "HeroBadge");

		GameObject selectionCanvas = Part(menu, "SelectionCanvas");
		GameObject cards = Part(selectionCanvas, "Cards");
		cards.AddComponent<RectTransform>();
		cards.AddComponent<GridLayoutGroup>().spacing = new Vector2(10, 10);
		cards.AddComponent<ScaleForScrollRect>();
		CharacterSelectionManager selection = cards.AddComponent<CharacterSelectionManager>();
		selection.m_panel = CardPrefab();
		selection.m_characterSelectionCanvas = selectionCanvas;
		selection.m_itemSheetCanvas = Part(menu, "ItemCanvas");
		selection.m_characterSheetCanvas = Part(menu, "SheetCanvas");
		selection.m_characterSheetCanvas.SetActive(false);
		CharacterSheetManager sheet = Sheet(Part(selection.m_characterSheetCanvas, "SheetPanel"));
		selection.m_characterSheetManager = sheet.gameObject;

		menu.SetActive(true);
		EngineHost.RunFrame();
		Check("opening the main menu");
		Console.WriteLine("== Main menu");
		PrintBadge("Unopened chests", menuController.m_unopenedChestNotification);
		PrintBadge("Heroes ready to train", menuController.m_heroesReadyToTrain);
		Console.WriteLine("Cards, in order:");
		for (int i = 0; i < cards.transform.childCount; i++)
		{
			Transform card = cards.transform.GetChild(i);
			CharacterSelectPanel panel = card.GetComponent<CharacterSelectPanel>();
			string shown = panel.buyNowButton.activeSelf ? "locked, buy now" : "level " + panel.characterLevel.text + ", strength " + panel.characterStrength.text + ", HP " + panel.characterHP.text;
			Console.WriteLine("  " + (i + 1) + ". " + card.FindChild("Portrait").GetComponent<Image>().sprite.name + ": " + shown);
		}

		// The player taps the first card, an owned hero: its character sheet opens.
		cards.transform.GetChild(0).GetComponent<Button>().onClick.Invoke();
		EngineHost.RunFrame();
		Check("tapping the hero's card");
		Console.WriteLine("== Character sheet of " + sheet.activeCharacter.name + " (sheet open: " + selection.m_characterSheetCanvas.activeSelf + ", cards open: " + selectionCanvas.activeSelf + ")");
		Console.WriteLine("Level " + Text(sheet.m_characterLevel) + ", strength " + Text(sheet.m_currentStrength) + ", health " + Text(sheet.m_currentHealth));
		Console.WriteLine("Active ability level " + Text(sheet.m_activeLevel) + ", passive ability level " + Text(sheet.m_passiveLevel));

		// The room scene replaces the menu; the player's object stays.
		UnityEngine.Object.Destroy(menu);
		GameObject roomScene = SceneRoot("Room1");
		GameObject combatText = EngineHost.MakePrefab("CombatText");
		combatText.AddComponent<CombatTextAdditive>().m_text = combatText.AddComponent<TextMesh>();
		EngineHost.RegisterResource("CombatText", combatText);
		Game game = Part(roomScene, "Game").AddComponent<Game>();
		game.m_humanPlayer = human;
		game.m_enemyPlayer = Part(roomScene, "EnemyPlayer").AddComponent<Player>();
		GameObject roomObject = Part(roomScene, "Room");
		for (int i = 0; i < 2; i++)
		{
			HeroSpawnPoint spawn = Part(roomObject, "Spawn" + i).AddComponent<HeroSpawnPoint>();
			spawn.m_partyMemberIndex = i;
			spawn.transform.localPosition = new Vector3(-4, -2 * i, 0);
		}
		GameObject slime = Part(roomObject, "Slime");
		slime.transform.localPosition = new Vector3(2, 0, 0);
		slime.AddComponent<Enemy>();
		slime.AddComponent<GameEventResponder>();
		slime.AddComponent<Character>().m_owner = game.m_enemyPlayer;
		HealthComponent enemyHealth = Puck(slime, 30);
		roomObject.AddComponent<Room>();

		roomScene.SetActive(true);
		EngineHost.RunFrames(2);
		Check("loading the room");
		Console.WriteLine("== Room: slime health " + enemyHealth.currentHealth + "/" + enemyHealth.maxHealth + ", turn of " + game.currentPlayer.name);

		// The player flicks the knight at the slime. There is no collision detection, so the host
		// sends the contact to both pucks when they touch.
		Character knight = human.characters[0];
		Rigidbody2D knightBody = knight.GetComponent<Rigidbody2D>();
		knightBody.velocity = new Vector2(14, 0);
		while (Vector3.Distance(knight.transform.position, slime.transform.position) > 1f && knightBody.velocity.sqrMagnitude > game.puckMovingThresholdSquared)
		{
			EngineHost.RunFrame();
		}
		Vector2 contact = (Vector2)(knight.transform.position + slime.transform.position) * 0.5f;
		knight.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D(slime, contact));
		slime.SendMessage("OnCollisionEnter2D", new Collision2D(knight.gameObject, contact));
		Check("flicking the knight");
		Console.WriteLine("== The knight hits the slime: slime health " + enemyHealth.currentHealth + "/" + enemyHealth.maxHealth);

		// Frames run until the pucks stop and the turn passes.
		for (int frame = 0; frame < 600 && game.currentPlayer == human; frame++)
		{
			EngineHost.RunFrame();
		}
		Check("waiting for the turn");
		Console.WriteLine("== Frame " + Time.frameCount + ": the pucks stopped, turn of " + game.currentPlayer.name);
		return 0;
	}

	/// <summary>Prints the errors logged during the step, if any, and ends the program with code 1.</summary>
	static void Check(string step)
	{
		if (Debug.errors.Count == 0)
		{
			return;
		}
		Console.WriteLine("Failed while " + step + ":");
		foreach (string error in Debug.errors)
		{
			Console.WriteLine(error);
		}
		Environment.Exit(1);
	}

	static GameObject Part(GameObject parent, string name)
	{
		GameObject part = new GameObject(name);
		part.transform.SetParent(parent.transform);
		return part;
	}

	/// <summary>A scene's root, off while it is built: its objects wake when it is turned on, as at a scene load.</summary>
	static GameObject SceneRoot(string name)
	{
		GameObject root = new GameObject(name);
		root.SetActive(false);
		return root;
	}

	static HeroBalanceController.HeroStats Stats(string name, int[] attack, int[] health)
	{
		return new HeroBalanceController.HeroStats { name = name, attack = attack, health = health };
	}

	/// <summary>An item prefab under Resources, with the GameEventResponder that reports its amount.</summary>
	static T Item<T>(string path) where T : InventoryItem
	{
		GameObject prefab = EngineHost.MakePrefab(path.Substring(path.LastIndexOf('/') + 1));
		prefab.AddComponent<GameEventResponder>();
		EngineHost.RegisterResource(path, prefab);
		return prefab.AddComponent<T>();
	}

	/// <summary>A hero's puck prefab and its item prefab under Resources; an owned hero is given to the player.</summary>
	static Hero AddHero(string name, int level, bool owned)
	{
		GameObject puck = EngineHost.MakePrefab(name);
		Hero hero = puck.AddComponent<Hero>();
		hero.m_portraitImage = new Sprite { name = name };
		puck.AddComponent<GameEventResponder>();
		puck.AddComponent<Rigidbody2D>().drag = 2f;
		puck.AddComponent<MovementComponent>();
		puck.AddComponent<Character>();
		puck.AddComponent<AttackComponent>().m_baseDamage = 4;
		puck.AddComponent<LeveledAbilityList>().m_abilityType = AbilityComponent.AbilityType.Active;
		puck.AddComponent<LeveledAbilityList>().m_abilityType = AbilityComponent.AbilityType.Passive;
		Puck(puck, 20);

		HeroItem item = Item<HeroItem>("InventoryItems/Heroes/" + name);
		item.m_heroPrefab = hero;
		item.m_characterLevel = level;
		if (owned)
		{
			InventoryManager.Get().GiveItem(name, 1);
		}
		return hero;
	}

	/// <summary>The health of a puck, with the info node its health needs and a blank death sound.</summary>
	static HealthComponent Puck(GameObject puck, int health)
	{
		Part(puck, "Info").AddComponent<InfoNode>();
		HealthComponent component = puck.AddComponent<HealthComponent>();
		component.m_maxHealth = health;
		component.m_deathSoundPrimary = new AudioClip();
		return component;
	}

	/// <summary>A menu badge: the count is in the SuperTextMesh of its first child.</summary>
	static GameObject Badge(GameObject menu, string name)
	{
		GameObject badge = Part(menu, name);
		Part(badge, "Count").AddComponent<SuperTextMesh>();
		return badge;
	}

	static void PrintBadge(string label, GameObject badge)
	{
		string count = badge.activeSelf ? badge.transform.GetChild(0).GetComponent<SuperTextMesh>().Text : "hidden";
		Console.WriteLine(label + " badge: " + count);
	}

	/// <summary>The card prefab: a button with a portrait, a colour gradient and the panel's texts and buttons.</summary>
	static GameObject CardPrefab()
	{
		GameObject card = EngineHost.MakePrefab("Card");
		card.AddComponent<Button>();
		Part(card, "Portrait").AddComponent<Image>();
		Part(card, "CardGradient").AddComponent<Image>();
		FillParts(card.AddComponent<CharacterSelectPanel>());
		return card;
	}

	/// <summary>
	/// The character sheet with a part for each of its view fields. The sheet sits two levels under
	/// the canvas; each equipment slot holds its icon on its third child.
	/// </summary>
	static CharacterSheetManager Sheet(GameObject panel)
	{
		CharacterSheetManager sheet = Part(panel, "Sheet").AddComponent<CharacterSheetManager>();
		FillParts(sheet);
		foreach (GameObject slot in new[] { sheet.m_item0, sheet.m_item1 })
		{
			for (int i = 0; i < 3; i++)
			{
				Part(slot, "Icon").AddComponent<Image>();
			}
		}
		sheet.m_trainingTimeRemaining.AddComponent<CountDownToFinishTraining>();
		return sheet;
	}

	/// <summary>
	/// Gives each unset text or GameObject field of the script a child part; a GameObject part has a
	/// text, an image, a button and an animator, the pieces the screens look up on their parts.
	/// </summary>
	static void FillParts(Component script)
	{
		foreach (FieldInfo field in script.GetType().GetFields())
		{
			if (field.GetValue(script) != null || (field.FieldType != typeof(GameObject) && field.FieldType != typeof(TextMeshProUGUI)))
			{
				continue;
			}
			GameObject part = Part(script.gameObject, field.Name);
			TextMeshProUGUI text = part.AddComponent<TextMeshProUGUI>();
			if (field.FieldType == typeof(TextMeshProUGUI))
			{
				field.SetValue(script, text);
				continue;
			}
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
}
