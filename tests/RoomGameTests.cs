/*
 * Shared builders for the room tests, followed by tests of health, turn flow, per-turn physics,
 * room setup and chests. RoomScene makes a game with its audio and camera rig and characters with
 * the parts that damage and turns use, and it offers helpers for hits, events and animations;
 * LevelPieceTests imports it statically too. Tests build objects, run a frame, then act and check,
 * and Record lists events in the order they are broadcast. xUnit calls Dispose after each test, so
 * any logged error fails it.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static GameEventTrigger;
using static RoomScene;

/// <summary>Small builders for the room's tests.</summary>
static class RoomScene
{
	/// <summary>A game with a human and an enemy player, plus the audio and the camera rig a death needs.</summary>
	public static Game MakeGame()
	{
		var audio = new GameObject("Audio");
		audio.AddComponent<AudioSource>();
		audio.AddComponent<AudioManager>();
		var rig = new GameObject("CameraRig");
		rig.AddComponent<CameraAnimations>();
		Child(rig, "Camera").AddComponent<Camera>();
		Game game = new GameObject("Game").AddComponent<Game>();
		game.m_humanPlayer = new GameObject("Human").AddComponent<Player>();
		game.m_enemyPlayer = new GameObject("Enemy").AddComponent<Player>();
		// Combat text starts off; the damage test turns it back on after registering its prefab.
		game.m_isCombatTextEnabled = false;
		return game;
	}

	/// <summary>A puck of the player with 10 health unless told otherwise.</summary>
	public static HealthComponent MakeCharacter(Player owner, int health = 10)
	{
		// Besides health, each character gets an event responder, a body, movement, an owner and
		// an Info child node; MakeChest uses the same responder, Info node and health without the
		// rest.
		var go = new GameObject("Character");
		go.AddComponent<GameEventResponder>();
		go.AddComponent<Rigidbody2D>();
		go.AddComponent<MovementComponent>();
		go.AddComponent<Character>().m_owner = owner;
		Child(go, "Info").AddComponent<InfoNode>();
		HealthComponent hp = go.AddComponent<HealthComponent>();
		hp.m_maxHealth = health;
		return hp;
	}

	public static GameObject Child(GameObject parent, string name)
	{
		var child = new GameObject(name);
		child.transform.parent = parent.transform;
		return child;
	}

	public static List<GameEventTrigger> Record(params GameEventTrigger[] triggers)
	{
		var heard = new List<GameEventTrigger>();
		foreach (GameEventTrigger trigger in triggers)
		{
			// The foreach variable is fresh on each iteration, so each handler records its own
			// trigger, and repeats show up as repeated entries.
			GameEventBroadcaster.StartListening(trigger, (sender, args) => heard.Add(trigger));
		}
		return heard;
	}

	public static AnimationQueue.QueuedAnimation[] Anim(string state, float duration)
	{
		return new[] { new AnimationQueue.QueuedAnimation { stateName = state, duration = duration } };
	}

	public static void Hit(Component target, GameObject other)
	{
		// SendMessage delivers OnCollisionEnter2D to every component on the target's object,
		// naming other as the object hit, with a zero vector.
		target.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D(other, Vector2.zero));
	}
}

/// <summary>Health, turns, per-turn physics, the room and its chests. No test may log an error.</summary>
public class RoomGameTests : SceneTest, System.IDisposable
{
	public void Dispose()
	{
		Assert.Empty(Debug.errors);
	}

	[Fact]
	public void Damage_AppliesReductionsImmunityHealCapRedirectionAndLethalKill_WithAddedUpCombatText()
	{
		Game game = MakeGame();
		game.m_isCombatTextEnabled = true;
		GameObject prefab = EngineHost.MakePrefab("CombatText");
		TextMesh textMesh = prefab.AddComponent<TextMesh>();
		prefab.AddComponent<CombatTextAdditive>().m_text = textMesh;
		EngineHost.RegisterResource("CombatText", prefab);
		HealthComponent target = MakeCharacter(game.enemyPlayer);
		HealthComponent other = MakeCharacter(game.enemyPlayer);
		target.m_damageReductionPerecent = 0.25f;
		target.m_damageSubtraction = 2;
		EngineHost.RunFrame();
		var heard = Record(OnDeath);

		// With 25 percent reduction and 2 subtracted, each 10-point hit takes 3, so two hits leave
		// 4 and the combat text sums them to -6. The 100-point heal is capped at the maximum of
		// 10.
		Assert.False(target.Damage(10, null));
		Assert.False(target.Damage(10, null));
		Assert.Equal(4, target.currentHealth);
		CombatTextAdditive text = target.GetComponentInChildren<CombatTextAdditive>();
		Assert.Equal("-6", text.m_text.text);
		target.Heal(100);
		Assert.Equal(10, target.currentHealth);

		EngineHost.RunFrames(10);
		// Redirection sends other's damage to target: other keeps 10, and Damage returns true for
		// the lethal hit. OnDeath is heard once, and by the next frame target is destroyed and
		// gone from the enemy player's characters.
		other.AddDamageRedirection(target);
		Assert.True(other.Damage(20, null));
		Assert.Equal(10, other.currentHealth);
		Assert.Equal(new[] { OnDeath }, heard);
		EngineHost.RunFrame();
		Assert.True(target == null);
		Assert.Equal(new[] { other.GetComponent<Character>() }, game.enemyPlayer.characters);
		Assert.Equal("-19", text.m_text.text);
		// The combat text removes itself within 60 frames.
		EngineHost.RunFrames(60);
		Assert.True(text == null);

		// An immortal object without events ignores damage; a health with no damage text clears none.
		HealthComponent rock = new GameObject("Rock").AddComponent<HealthComponent>();
		rock.m_isImmortal = true;
		EngineHost.RunFrame();
		Assert.False(rock.Damage(5, null));
		rock.ClearCombatText();
	}

	[Fact]
	public void LastPuckStopping_EndsTheTurn_EnemyTurnEndsWhenNothingMoves_AndFrictionGoesByPriority()
	{
		Game game = MakeGame();
		HealthComponent hero = MakeCharacter(game.humanPlayer);
		MakeCharacter(game.enemyPlayer);
		EngineHost.RunFrame();
		var heard = Record(OnStartMoving, OnStopMoving, OnPucksStopped, OnTurnEnd, OnStartTurn);

		Rigidbody2D body = hero.GetComponent<Rigidbody2D>();
		body.drag = 20f;
		body.velocity = new Vector2(5f, 0f);
		// Drag 20 stops the hero within 30 frames, and that stop ends the human turn. The enemy
		// turn then ends with nothing moving, so the stop and turn events repeat and the turn is
		// back with the human.
		EngineHost.RunFrames(30);
		Assert.Equal(new[] { OnStartMoving, OnStopMoving, OnPucksStopped, OnTurnEnd, OnStartTurn, OnPucksStopped, OnTurnEnd, OnStartTurn }, heard);
		Assert.Same(game.humanPlayer, game.currentPlayer);

		// Friction modifiers: the lowest priority number sets the drag.
		var movement = hero.GetComponent<MovementComponent>();
		var ice = new GameObject("Ice").AddComponent<FrictionModifierEffect>();
		ice.m_priority = 2;
		ice.m_frictionAmount = 5f;
		var mud = new GameObject("Mud").AddComponent<FrictionModifierEffect>();
		mud.m_priority = 1;
		mud.m_frictionAmount = 9f;
		movement.AddActiveFrictionModifier(ice);
		movement.AddActiveFrictionModifier(mud);
		Assert.Equal(9f, body.drag);
		movement.RemoveActiveFrictionModifier(mud);
		Assert.Equal(5f, body.drag);
		movement.RemoveActiveFrictionModifier(ice);
		// With no modifiers left, the drag returns to the hero's own 20.
		Assert.Equal(20f, body.drag);
	}

	[Fact]
	public void PuckHit_DealsBasePlusBonusToOtherPlayers_OnlyOnItsOwnersTurn()
	{
		Game game = MakeGame();
		HealthComponent hero = MakeCharacter(game.humanPlayer);
		HealthComponent ally = MakeCharacter(game.humanPlayer);
		HealthComponent enemy = MakeCharacter(game.enemyPlayer, 20);
		AttackComponent attack = hero.gameObject.AddComponent<AttackComponent>();
		attack.m_baseDamage = 2;
		EngineHost.RunFrame();

		// Base 2 plus bonus 3 deals 5, taking the 20-health enemy to 15; the ally belongs to the
		// same player and keeps 10.
		attack.BoostBonusDamage(3);
		Hit(hero, enemy.gameObject);
		Hit(hero, ally.gameObject);
		Assert.Equal((15, 10), (enemy.currentHealth, ally.currentHealth));
		EngineHost.RunFrames(10);
		// After the turn passes to the enemy player, the hero's hit deals nothing.
		game.RegisterCheckForEndOfTurn();
		EngineHost.RunFrame();
		Hit(hero, enemy.gameObject);
		Assert.Equal(15, enemy.currentHealth);
	}

	[Fact]
	public void PhysicsOverride_SwitchesItsValuesWithTheTurn()
	{
		Game game = MakeGame();
		var go = new GameObject("Puck");
		go.AddComponent<BoxCollider2D>().sharedMaterial = new PhysicsMaterial2D();
		Rigidbody2D body = go.AddComponent<Rigidbody2D>();
		go.AddComponent<Character>().m_owner = game.humanPlayer;
		var physics = go.AddComponent<PhysicsOverrideComponent>();
		physics.m_mass = 2f;
		physics.m_bounce = 0.5f;
		physics.m_drag = 3f;
		physics.m_offTurnMass = 8f;
		physics.m_offTurnBounce = 0.1f;
		physics.m_offTurnDrag = 6f;
		var plain = new GameObject("NoMaterial");
		plain.AddComponent<BoxCollider2D>();
		plain.AddComponent<Rigidbody2D>();
		plain.AddComponent<PhysicsOverrideComponent>().m_differentOffTurn = false;
		EngineHost.RunFrame();
		// The plain puck has no material, so one is made for it with bounciness 1.
		Assert.Equal(1f, plain.GetComponent<Collider2D>().sharedMaterial.bounciness);

		PhysicsMaterial2D material = go.GetComponent<Collider2D>().sharedMaterial;
		// On its owner's turn the puck uses the on-turn values; once the turn passes it switches
		// to the off-turn set, with bounce written to the collider's shared material.
		Assert.Equal((2f, 3f, 0.5f), (body.mass, body.drag, material.bounciness));
		game.RegisterCheckForEndOfTurn();
		EngineHost.RunFrame();
		Assert.Equal((8f, 6f, 0.1f), (body.mass, body.drag, material.bounciness));
	}

	[Fact]
	public void Room_FreezesBodiesFromTheLastSpawnUntilTheGameStarts_CountsEnemiesAndRewardsGold()
	{
		Game game = MakeGame();
		new GameObject("Balance").AddComponent<RoomBalanceController>().m_baseGold = 50;
		GameObject knightPrefab = EngineHost.MakePrefab("Knight");
		knightPrefab.AddComponent<LeveledAbilityList>();
		knightPrefab.AddComponent<LeveledAbilityList>().m_abilityType = AbilityComponent.AbilityType.Passive;
		knightPrefab.AddComponent<Character>();

		var roomGo = new GameObject("Room");
		var spawn = Child(roomGo, "Spawn").AddComponent<HeroSpawnPoint>();
		spawn.m_party = game.humanPlayer.gameObject.AddComponent<HeroParty>();
		spawn.m_heroPrefab = knightPrefab.AddComponent<Hero>();
		spawn.m_activeLevelOverride = 1;
		spawn.m_passiveLevelOverride = 1;
		spawn.m_startReady = false;
		GameObject slime = Child(roomGo, "Slime");
		slime.AddComponent<Enemy>();
		Rigidbody2D slimeBody = slime.AddComponent<Rigidbody2D>();
		Rigidbody2D wallBody = Child(roomGo, "Wall").AddComponent<Rigidbody2D>();
		wallBody.isKinematic = true;
		bool frozenAtStart = false;
		// Records whether the slime was still frozen at the moment the game starts.
		GameEventBroadcaster.StartListening(OnStartGame, (s, a) => frozenAtStart = slimeBody.isKinematic);
		Room room = roomGo.AddComponent<Room>();
		EngineHost.RunFrame();

		// The slime is frozen during setup and released at game start, while the wall, already
		// kinematic, stays so.
		Assert.True(frozenAtStart && !slimeBody.isKinematic && wallBody.isKinematic);
		Assert.Equal(1, room.numberOfEnemies);
		Character knight = Assert.Single(game.humanPlayer.characters);
		// With m_startReady false the knight spawns exhausted, and it is ready after the next turn
		// end.
		Assert.True(knight.isExhausted);
		game.RegisterCheckForEndOfTurn();
		EngineHost.RunFrame();
		Assert.False(knight.isExhausted);
		// The single reward is 50 gold, the balance controller's base gold.
		Room.RoomReward reward = Assert.Single(room.GenerateRewards());
		Assert.Equal(("Gold", 50), (reward.rewardId, reward.amount));
	}

	[Fact]
	public void SecondRoomOfTheSession_EndsInDefeatWhenItsLastHeroDies_NotWhenTheFirstIsLeft()
	{
		Game first = MakeGame();
		Player human = first.humanPlayer;
		HealthComponent leftAlive = MakeCharacter(human);
		EngineHost.RunFrame();
		// The first game is destroyed together with its character while still active and must not
		// declare a result. The second game reuses both players and declares defeat when its only
		// hero dies.
		UnityEngine.Object.Destroy(leftAlive.gameObject);
		UnityEngine.Object.Destroy(first.gameObject);
		EngineHost.RunFrame();
		Assert.Equal(Game.EResult.Active, first.result);

		Game second = new GameObject("Game").AddComponent<Game>();
		second.m_humanPlayer = human;
		second.m_enemyPlayer = first.enemyPlayer;
		HealthComponent hero = MakeCharacter(human);
		EngineHost.RunFrame();
		hero.Kill();
		Assert.Equal(Game.EResult.Defeat, second.result);
	}

	[Fact]
	public void RestartRoom_StopsPhysics_AndPlaysTheFlipBoardToItsFinishedEvent()
	{
		new GameObject("GameSparks").AddComponent<GameSparksManager>();
		var roomGo = new GameObject("Room");
		GameObject crate = Child(roomGo, "Crate");
		Rigidbody2D body = crate.AddComponent<Rigidbody2D>();
		Collider2D collider = crate.AddComponent<BoxCollider2D>();
		GameObject flip = Child(roomGo, "QueueFlipBoard");
		Animator animator = flip.AddComponent<Animator>();
		var queue = flip.AddComponent<AnimationQueue>();
		queue.m_playOnStart = false;
		queue.m_animations = Anim("Flip", 0.1f);
		bool restarted = false;
		queue.m_onFinished.AddListener(() => restarted = true);
		Room room = roomGo.AddComponent<Room>();
		EngineHost.RunFrame();

		// Restart freezes the crate and disables its collider at once, while the finished event
		// waits for the 0.1-second Flip animation.
		room.RestartRoom();
		Assert.True(body.isKinematic && !collider.enabled && !restarted);
		Assert.Equal("Flip", animator.currentState);
		EngineHost.RunFrames(10);
		Assert.True(restarted);
	}

	private static void MakeInventory()
	{
		GameObject chest = EngineHost.MakePrefab("Chest");
		chest.AddComponent<CollectableItem>();
		GameObject gold = EngineHost.MakePrefab("Gold");
		gold.AddComponent<InventoryItem>();
		EngineHost.RegisterResource("InventoryItems/Chest", chest);
		EngineHost.RegisterResource("InventoryItems/Gold", gold);
		new GameObject("Inventory").AddComponent<InventoryManager>();
		var info = new GameObject("PlayerInfo").AddComponent<PlayerInfo>();
		// With room 2 current and 2 rooms unlocked, a win is expected to raise the unlocked count
		// to 3.
		info.m_currentRoom = 2;
		info.m_unlockedRooms = 2;
	}

	private static HealthComponent MakeChest(int id)
	{
		var go = new GameObject("ChestInRoom");
		go.AddComponent<GameEventResponder>();
		Child(go, "Info").AddComponent<InfoNode>();
		HealthComponent hp = go.AddComponent<HealthComponent>();
		// One health point, so a single hero hit breaks the chest.
		hp.m_maxHealth = 1;
		go.AddComponent<InGameChests>().m_chestId = id;
		return hp;
	}

	[Fact]
	public void Chest_HoldsOffVictoryUntilAHeroBreaksIt_ThenChestRewardsAndRoomAreRecorded()
	{
		Game game = MakeGame();
		MakeInventory();
		Room room = new GameObject("Room").AddComponent<Room>();
		room.m_rewards = new[] { new Room.RoomReward { rewardId = "Gold", minAmount = 5, maxAmount = 5 } };
		HealthComponent enemy = MakeCharacter(game.enemyPlayer);
		HealthComponent chest = MakeChest(7);
		HealthComponent hero = MakeCharacter(game.humanPlayer);
		hero.gameObject.AddComponent<AttackComponent>();
		EngineHost.RunFrame();

		// Killing the last enemy does not win while a chest stands; breaking the chest with the
		// hero's hit then gives victory.
		enemy.Kill();
		EngineHost.RunFrame();
		Assert.Equal(Game.EResult.Active, game.result);
		Hit(hero, chest.gameObject);
		EngineHost.RunFrame();
		Assert.Equal(Game.EResult.Victory, game.result);
		// The win records chest id 7 as collected, gives the fixed 5 gold of a 5-to-5 reward,
		// unlocks room 3 and flags a completed level.
		var chestItem = (CollectableItem)InventoryManager.Get().GetItem("Chest");
		Assert.True(chestItem.currentAmount == 1 && chestItem.HasCollected(7));
		Assert.Equal(5, InventoryManager.Get().GetItemCount("Gold"));
		Assert.Equal((3, true), (PlayerInfo.Get().unlockedRooms, PlayerInfo.Get().hasCompletedLevelSinceOpen));
	}

	[Fact]
	public void Chest_CollectedIdGoesAtStart_DefeatReleasesTheBlocker_AndTheDeathFreezesTime()
	{
		Game game = MakeGame();
		MakeInventory();
		// Chest id 3 is marked collected before the room starts.
		InventoryManager.Get().GiveItem("Chest", 1);
		((CollectableItem)InventoryManager.Get().GetItem("Chest")).CollectItem(3);
		HealthComponent collected = MakeChest(3);
		MakeChest(4);
		HealthComponent hero = MakeCharacter(game.humanPlayer);
		int listening = GlobalListeners(OnDefeated);
		EngineHost.RunFrame();
		// The already-collected chest is destroyed on the first frame, and one more OnDefeated
		// listener is registered.
		Assert.True(collected == null);
		Assert.Equal(listening + 1, GlobalListeners(OnDefeated));

		hero.Kill();
		// The hero's death gives defeat and stops time; within 20 frames time runs again and the
		// camera is back at local position zero.
		Assert.Equal(Game.EResult.Defeat, game.result);
		Assert.Equal(0f, Time.timeScale);
		EngineHost.RunFrames(20);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(Vector3.zero, Camera.main.transform.parent.localPosition);
	}
}
