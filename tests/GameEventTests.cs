/*
 * Tests pressure plates, the inventory amount display and the event broadcaster by sending
 * messages, running simulated frames and then checking counters or label text. The plate tests
 * count events through two fields that each plate's listeners increment, and they read how far the
 * plate's button child has moved. The display test gives items through an inventory and watches a
 * label count up to the new total. The last two tests check the order in which listeners run and
 * that a listener can remove itself during a broadcast.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The game events and shared helpers, through the pressure plate and the inventory amount display.
/// </summary>
public class GameEventTests : SceneTest
{
	/// <summary>
	/// Counts the plate's triggered and untriggered events. xUnit builds a fresh class instance for
	/// each test, so both counters start at zero.
	/// </summary>
	private int m_triggered;
	private int m_untriggered;

	/// <summary>
	/// The button child starts raised at z -0.5 and must be named PressurePlateButton for ButtonZ
	/// to find it. Both events are created here and wired to the counters.
	/// </summary>
	private PressurePlate MakePlate(PressurePlate.PressurePlateType type)
	{
		var plateObject = new GameObject("Plate");
		var button = new GameObject("PressurePlateButton");
		button.transform.SetParent(plateObject.transform);
		button.transform.localPosition = new Vector3(0, 0, -0.5f);
		var plate = plateObject.AddComponent<PressurePlate>();
		plate.m_pressurePlateType = type;
		plate.m_onTriggered = new UnityEvent();
		plate.m_onUntriggered = new UnityEvent();
		plate.m_onTriggered.AddListener(() => m_triggered++);
		plate.m_onUntriggered.AddListener(() => m_untriggered++);
		return plate;
	}

	/// <summary>
	/// Returns the collider because the plate's trigger messages take a Collider2D.
	/// </summary>
	private static Collider2D MakeCharacter(string name)
	{
		var character = new GameObject(name);
		character.AddComponent<Character>();
		character.AddComponent<GameEventResponder>();
		return character.AddComponent<BoxCollider2D>();
	}

	private static float ButtonZ(PressurePlate plate)
	{
		return plate.transform.Find("PressurePlateButton").localPosition.z;
	}

	[Fact]
	public void PressurePlateStaysDownWhileAnyCharacterIsOnItAndRisesWhenTheLastLeaves()
	{
		var plate = MakePlate(PressurePlate.PressurePlateType.WhileTriggered);
		var a = MakeCharacter("A");
		var b = MakeCharacter("B");

		// SendMessage stands in for physics contact. The 20 frames give the button time to move,
		// and a pressed button is expected at z 0.
		plate.SendMessage("OnTriggerEnter2D", a);
		EngineHost.RunFrames(20);
		Assert.Equal(1, m_triggered);
		Assert.Equal(0f, ButtonZ(plate), 3);

		// B enters before A leaves, so the plate is never empty: no second trigger and no
		// untrigger are expected.
		plate.SendMessage("OnTriggerEnter2D", b);
		plate.SendMessage("OnTriggerExit2D", a);
		EngineHost.RunFrames(20);
		Assert.Equal(1, m_triggered);
		Assert.Equal(0, m_untriggered);

		plate.SendMessage("OnTriggerExit2D", b);
		EngineHost.RunFrames(20);
		Assert.Equal(1, m_untriggered);
		Assert.Equal(-0.5f, ButtonZ(plate), 3);

		// A character deactivated on the plate sends no exit; its responder's OnColliderDisable counts as one.
		plate.SendMessage("OnTriggerEnter2D", a);
		a.gameObject.SetActive(false);
		EngineHost.RunFrames(20);
		Assert.Equal(2, m_triggered);
		Assert.Equal(2, m_untriggered);
		Assert.Equal(-0.5f, ButtonZ(plate), 3);
	}

	[Fact]
	public void OneShotPressurePlateStaysDown()
	{
		var plate = MakePlate(PressurePlate.PressurePlateType.OneShot);
		var a = MakeCharacter("A");

		// Entering and leaving in the same frame, a one-shot plate is expected to fire once and
		// keep its button down.
		plate.SendMessage("OnTriggerEnter2D", a);
		plate.SendMessage("OnTriggerExit2D", a);
		EngineHost.RunFrames(20);

		Assert.Equal(1, m_triggered);
		Assert.Equal(0, m_untriggered);
		Assert.Equal(0f, ButtonZ(plate), 3);
	}

	[Fact]
	public void InventoryItemDisplayShowsTheAmountAndCountsToANewOneOverItsTweenTime()
	{
		var goldPrefab = EngineHost.MakePrefab("Gold");
		var goldInfo = goldPrefab.AddComponent<InventoryItem>();
		goldPrefab.AddComponent<GameEventResponder>();
		EngineHost.RegisterResource("InventoryItems/Gold", goldPrefab);
		var inventory = new GameObject("Inventory").AddComponent<InventoryManager>();
		inventory.GiveItem("Gold", 12345);

		var label = new GameObject("Label").AddComponent<Text>();
		var display = new GameObject("GoldDisplay").AddComponent<InventoryItemDisplay>();
		display.m_itemPrefab = goldInfo;
		display.m_targetAmountText = label.gameObject;
		display.m_tweenTextToValue = true;
		display.m_tweenTime = 1f;
		EngineHost.RunFrame();
		Assert.Equal("12,345", label.text);

		// With a one-second tween, after 25 frames the label should lie strictly between the old
		// and new totals, still with a separator. After 30 more frames it should read 13,345.
		inventory.GiveItem("Gold", 1000);
		EngineHost.RunFrames(25);
		int halfway = int.Parse(label.text, System.Globalization.NumberStyles.AllowThousands);
		Assert.InRange(halfway, 12346, 13344);
		Assert.Contains(",", label.text);

		EngineHost.RunFrames(30);
		Assert.Equal("13,345", label.text);

		// A display of another item, on a TextMeshPro label, follows its own item.
		var chestPrefab = EngineHost.MakePrefab("Chest");
		var chestInfo = chestPrefab.AddComponent<InventoryItem>();
		chestPrefab.AddComponent<GameEventResponder>();
		EngineHost.RegisterResource("InventoryItems/Chest", chestPrefab);
		// This display has no tween, and it shows "2" right after the second gift without running
		// a frame.
		inventory.GiveItem("Chest", 1);
		var chestLabel = new GameObject("ChestLabel").AddComponent<TMPro.TextMeshProUGUI>();
		var chestDisplay = new GameObject("ChestDisplay").AddComponent<InventoryItemDisplay>();
		chestDisplay.m_itemPrefab = chestInfo;
		chestDisplay.m_targetAmountText = chestLabel.gameObject;
		EngineHost.RunFrame();
		inventory.GiveItem("Chest", 1);
		Assert.Equal("2", chestLabel.text);
	}

	[Fact]
	public void AListenerMayStopListeningFromInsideItsOwnCall()
	{
		var calls = new List<string>();
		// Declared as null first so the lambda can capture its own variable and unsubscribe
		// itself.
		UnityAction<GameObject, GameEventArgs> once = null;
		once = (sender, args) =>
		{
			calls.Add("once");
			GameEventBroadcaster.StopListening(GameEventTrigger.OnStartGame, once);
		};
		GameEventBroadcaster.StartListening(GameEventTrigger.OnStartGame, once);
		GameEventBroadcaster.StartListening(GameEventTrigger.OnStartGame, (sender, args) => calls.Add("always"));

		// The first broadcast runs both listeners in the order they were added. The second reaches
		// only the one that remains, so the list ends with three entries.
		GameEventBroadcaster.Broadcast(GameEventTrigger.OnStartGame, null);
		GameEventBroadcaster.Broadcast(GameEventTrigger.OnStartGame, null);

		Assert.Equal(new[] { "once", "always", "always" }, calls);
	}

	[Fact]
	public void AResponderEventIsHeardByItsOwnListenersThenByGlobalOnes()
	{
		var hero = new GameObject("Hero");
		var responder = hero.AddComponent<GameEventResponder>();
		var heard = new List<string>();
		responder.StartListening(GameEventTrigger.OnDeath, (sender, args) => heard.Add("own " + sender.name + " " + args["damage"]));
		GameEventBroadcaster.StartListening(GameEventTrigger.OnDeath, (sender, args) => heard.Add("global " + sender.name + " " + args["damage"]));

		// The responder's own listener runs before the global one, and both get the same sender
		// and arguments.
		responder.TriggerEvent(GameEventTrigger.OnDeath, hero, new GameEventArgs { { "damage", 3 } });

		Assert.Equal(new[] { "own Hero 3", "global Hero 3" }, heard);
	}
}
