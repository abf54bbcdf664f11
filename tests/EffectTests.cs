using PigeonCoopToolkit.Effects.Trails;
using UnityEngine;
using Xunit;

/// <summary>
/// The effect base classes and the surfaces, effects and triggered effects built on them.
/// </summary>
public class EffectTests : SceneTest
{
	/// <summary>
	/// Set by MakeGame; passing one of them to MakePuck as owner makes the puck the human's ally or
	/// its enemy.
	/// </summary>
	Player m_human;
	Player m_enemy;

	/// <summary>A game of two players (combat text off) in a room of that difficulty; the first frame starts the human's turn.</summary>
	void MakeGame(float difficulty = 1)
	{
		Game game = new GameObject("Game").AddComponent<Game>();
		game.m_humanPlayer = m_human = new GameObject("Human").AddComponent<Player>();
		game.m_enemyPlayer = m_enemy = new GameObject("Enemy").AddComponent<Player>();
		game.m_isCombatTextEnabled = false;
		Room room = new GameObject("Room").AddComponent<Room>();
		room.m_baseDifficulty = difficulty;
		room.gameObject.AddComponent<RoomBalanceController>();
	}

	/// <summary>A character of 10 health; its health is full after the next frame.</summary>
	static GameObject MakePuck(Player owner)
	{
		GameObject puck = new GameObject("Puck");
		puck.AddComponent<Rigidbody2D>();
		puck.AddComponent<CircleCollider2D>();
		puck.AddComponent<GameEventResponder>();
		new GameObject("Info").AddComponent<InfoNode>().transform.parent = puck.transform;
		puck.AddComponent<Character>().owner = owner;
		HealthComponent health = puck.AddComponent<HealthComponent>();
		health.m_maxHealth = 10;
		health.m_deathSoundPrimary = new AudioClip();
		health.m_deathSoundSecondary = new AudioClip[0];
		return puck;
	}

	static T Prefab<T>() where T : DurationEffect
	{
		// The prefab itself is only the source: the tests never look for it on the target, only
		// for the applied effect among the target's children.
		return EngineHost.MakePrefab(typeof(T).Name).AddComponent<T>();
	}

	static void Set(object target, string field, object value)
	{
		// Reflection lets the theory set the same fields on whichever trigger type its data names;
		// GetField finds only public fields, so each field named here must be public.
		target.GetType().GetField(field).SetValue(target, value);
	}

	/// <summary>Counts the calls of the applied copy's event.</summary>
	static int[] CountTriggers(PermanentEffect effect)
	{
		// An array rather than an int, so the lambda and the caller share one counter that keeps
		// counting after this method returns.
		int[] count = { 0 };
		((GameEvent)effect.GetType().GetField("m_onTriggeredEvent").GetValue(effect)).AddListener((s, a) => count[0]++);
		return count;
	}

	static MaxHealthBuff HealthBuff(int amount)
	{
		MaxHealthBuff buff = Prefab<MaxHealthBuff>();
		buff.m_modifierAmount = amount;
		return buff;
	}

	[Fact]
	public void SurfaceAppliesItsEffectsOnceToAMovingCharacterUntilItLeaves()
	{
		MakeGame();
		GameObject puck = MakePuck(m_human);
		EffectSurface surface = new GameObject("Surface").AddComponent<EffectSurface>();
		surface.m_effectPrefab = HealthBuff(5);
		surface.m_additionEffectPrefabs = new DurationEffect[] { HealthBuff(1) };
		surface.m_protectFromDuplicates = true;
		surface.m_affectStationary = false;
		int exits = 0;
		// Counts OnExitSurface events raised on the puck's own responder.
		puck.GetComponent<GameEventResponder>().StartListening(GameEventTrigger.OnExitSurface, (s, a) => exits++);
		EngineHost.RunFrame();
		Collider2D collider = puck.GetComponent<Collider2D>();
		HealthComponent health = puck.GetComponent<HealthComponent>();

		// The puck is still and m_affectStationary is false, so this entry applies nothing and max
		// health stays at 10.
		surface.SendMessage("OnTriggerEnter2D", collider);
		Assert.Equal(10, health.maxHealth);

		puck.GetComponent<Rigidbody2D>().velocity = new Vector2(1, 0);
		// Now moving: the first entry applies both prefabs, 10 + 5 + 1 = 16; the second is ignored
		// because m_protectFromDuplicates is on.
		surface.SendMessage("OnTriggerEnter2D", collider);
		surface.SendMessage("OnTriggerEnter2D", collider);
		Assert.Equal(16, health.maxHealth);

		surface.SendMessage("OnTriggerExit2D", collider);
		// After an exit, the same puck is affected again: 16 + 6 = 22.
		surface.SendMessage("OnTriggerEnter2D", collider);
		Assert.Equal(22, health.maxHealth);

		// A deactivated collider sends no exit; its responder's disable event stands in for it.
		puck.SetActive(false);
		puck.SetActive(true);
		// 22 + 6 = 28; exits counts the real exit message and the disable, which makes 2.
		surface.SendMessage("OnTriggerEnter2D", collider);
		Assert.Equal(28, health.maxHealth);
		Assert.Equal(2, exits);
	}

	[Fact]
	public void SlimeTrailColliderFollowsTheTrail()
	{
		MakeGame();
		GameObject puck = MakePuck(m_human);
		puck.AddComponent<MovementComponent>();
		TrailRenderer_Base trail = puck.AddComponent<TrailRenderer_Base>();
		GameObject slime = new GameObject("Slime");
		slime.transform.parent = puck.transform;
		PolygonCollider2D collider = slime.AddComponent<PolygonCollider2D>();
		slime.AddComponent<SlimeTrailEffectSurface>().m_trail = trail;
		puck.GetComponent<Rigidbody2D>().velocity = new Vector2(3, 0);
		// Five frames at 3 units per second along x give the trail vertices to outline.
		EngineHost.RunFrames(5);

		// The next fixed step outlines the trail as it stands now, relative to the slime object.
		Vector3[] vertices = trail.GetTrail().verticies;
		Vector3 at = slime.transform.position;
		EngineHost.RunFrame();
		Vector2[] path = collider.GetPath(0);
		Assert.True(collider.enabled);
		// Equal lengths: each trail vertex becomes one path point.
		Assert.Equal(vertices.Length, path.Length);
		Assert.Equal((Vector2)(vertices[0] - at), path[0]);
		// Three points pin the order: path[0] is vertex 0, path[length / 2 - 1] is vertex length -
		// 2, and the last is vertex 1; with 6 vertices that gives path[0] = v0, path[2] = v4,
		// path[5] = v1.
		Assert.Equal((Vector2)(vertices[vertices.Length - 2] - at), path[vertices.Length / 2 - 1]);
		Assert.Equal((Vector2)(vertices[1] - at), path[path.Length - 1]);
	}

	[Fact]
	public void HealRestoresAlliesOnlyScaledByTheRoom()
	{
		MakeGame(2);
		GameObject ally = MakePuck(m_human);
		GameObject enemy = MakePuck(m_enemy);
		EngineHost.RunFrame();
		// Health is lowered only after the first frame, which fills it to 10.
		ally.GetComponent<HealthComponent>().currentHealth = 3;
		enemy.GetComponent<HealthComponent>().currentHealth = 3;
		GenericHeal heal = Prefab<GenericHeal>();
		heal.m_healAmount = 2;
		heal.m_scaleDamageToRoom = true;

		// Room difficulty 2 with m_scaleDamageToRoom on doubles the heal: 3 + 2 * 2 = 7; the
		// enemy's health must stay at 3.
		heal.ApplyToTarget(ally, null);
		heal.ApplyToTarget(enemy, null);

		Assert.Equal(7, ally.GetComponent<HealthComponent>().currentHealth);
		Assert.Equal(3, enemy.GetComponent<HealthComponent>().currentHealth);
	}

	[Fact]
	public void PushBackPushesAwayFromTheSourceAndIsGoneAtOnce()
	{
		GameObject source = new GameObject("Bumper");
		GameObject target = new GameObject("Crate");
		target.transform.position = new Vector3(0, 2, 0);
		Rigidbody2D body = target.AddComponent<Rigidbody2D>();
		PushBackEffect push = Prefab<PushBackEffect>();
		push.m_force = 5;

		// The crate is 2 above the bumper at the origin, so the push points straight up: (0, 1) *
		// 5 / mass 1 = (0, 5); with zero drag the fixed step leaves that velocity unchanged.
		push.ApplyToTarget(target, source);
		EngineHost.RunFrame();

		Assert.Equal(new Vector2(0, 5), body.velocity);
		// After one frame no PushBackEffect is left under the crate.
		Assert.True(target.GetComponentInChildren<PushBackEffect>() == null);
	}

	[Fact]
	public void PoisonHurtsAtItsTriggerScaledForAnEnemyCreatorAndUntintsAtTheEnd()
	{
		MakeGame(2);
		GameObject puck = MakePuck(m_human);
		MeshRenderer body = new GameObject("Body").AddComponent<MeshRenderer>();
		body.material = new Material();
		body.transform.parent = puck.transform;
		GameObject shot = new GameObject("Shot");
		// The poison's source is the hitbox, a child of the shot whose Spawnable names an enemy
		// puck as its creator.
		shot.AddComponent<Spawnable>().SetCreator(MakePuck(m_enemy));
		GameObject hitbox = new GameObject("Hitbox");
		hitbox.transform.parent = shot.transform;
		EngineHost.RunFrame();
		PoisonEffect poison = Prefab<PoisonEffect>();
		poison.m_damage = 2;
		poison.m_poisonTrigger = GameEventTrigger.OnStartTurn;

		poison.ApplyToTarget(puck, hitbox);
		EngineHost.RunFrame();
		Assert.NotEqual(Color.white, body.material.color);
		// Applying the poison tints the body but does no damage yet.
		Assert.Equal(10, puck.GetComponent<HealthComponent>().currentHealth);

		GameEventBroadcaster.Broadcast(GameEventTrigger.OnStartTurn, null);
		// Difficulty 2 doubles the damage of 2 at the OnStartTurn trigger: 10 - 4 = 6.
		Assert.Equal(6, puck.GetComponent<HealthComponent>().currentHealth);

		UnityEngine.Object.Destroy(puck.GetComponentInChildren<PoisonEffect>().gameObject);
		EngineHost.RunFrame();
		// Once the effect's object is destroyed and the frame ends, the material is white again.
		Assert.Equal(Color.white, body.material.color);
	}

	[Fact]
	public void BuffsRaiseDamageAndHealthUntilTakenAway()
	{
		MakeGame();
		GameObject puck = MakePuck(m_human);
		puck.AddComponent<MovementComponent>();
		puck.AddComponent<AttackComponent>();
		HealthComponent health = puck.GetComponent<HealthComponent>();
		HealthComponent enemy = MakePuck(m_enemy).GetComponent<HealthComponent>();
		enemy.m_hurtFlashDuration = 0;
		EngineHost.RunFrame();
		MaxDamageBuff damage = Prefab<MaxDamageBuff>();
		damage.m_modifierAmount = 3;

		damage.ApplyToTarget(puck, null);
		HealthBuff(5).ApplyToTarget(puck, null);
		// Permanent effects do not run out.
		GameEventBroadcaster.Broadcast(GameEventTrigger.OnTurnEnd, null);
		EngineHost.RunFrame();
		// With the +3 damage buff a hit takes the enemy from 10 to 6, which is 4 per hit, and max
		// health is 10 + 5 = 15.
		puck.SendMessage("OnCollisionEnter2D", new Collision2D(enemy.gameObject, Vector2.zero));
		Assert.Equal(6, enemy.currentHealth);
		Assert.Equal(15, health.maxHealth);

		foreach (PermanentEffect effect in puck.GetComponentsInChildren<PermanentEffect>())
		{
			UnityEngine.Object.Destroy(effect.gameObject);
		}
		EngineHost.RunFrame();
		puck.SendMessage("OnCollisionEnter2D", new Collision2D(enemy.gameObject, Vector2.zero));
		// Without the buffs a hit does 1 (6 to 5) and max health is back to 10.
		Assert.Equal(5, enemy.currentHealth);
		Assert.Equal(10, health.maxHealth);
	}

	[Theory]
	[InlineData(typeof(TriggerOnAlliedEvent), "m_alliedEvent")]
	[InlineData(typeof(TriggerOnGlobalEvent), "m_globalEvent")]
	[InlineData(typeof(TriggerOnSelfEvent), "m_selfEvent")]
	public void TriggeredEffectHealsItsOwnerUntilRemoved(System.Type kind, string eventField)
	{
		MakeGame();
		GameObject owner = MakePuck(m_human);
		GameObject ally = MakePuck(m_human);
		GameObject enemy = MakePuck(m_enemy);
		EngineHost.RunFrame();
		GenericHeal heal = Prefab<GenericHeal>();
		heal.m_healAmount = 2;
		Component prefab = EngineHost.MakePrefab("Trigger").AddComponent(kind);
		// Every variant listens for OnCollide; which object raises it decides whether the trigger
		// fires.
		Set(prefab, eventField, GameEventTrigger.OnCollide);
		Set(prefab, "m_triggerEffect", heal);
		Set(prefab, "m_visualTriggerPrefab", EngineHost.MakePrefab("Spark"));
		Set(prefab, "m_onTriggeredEvent", new GameEvent());
		// An ally's event, any character's event, the owner's own event.
		GameObject raiser = kind == typeof(TriggerOnAlliedEvent) ? ally : kind == typeof(TriggerOnGlobalEvent) ? enemy : owner;
		HealthComponent health = owner.GetComponent<HealthComponent>();
		health.currentHealth = 5;

		((DurationEffect)prefab).ApplyToTarget(owner, owner);
		// The applied copy, not the prefab, is the one whose event is counted.
		PermanentEffect effect = owner.GetComponentInChildren<PermanentEffect>();
		int[] invoked = CountTriggers(effect);
		// The heal of 2 takes the owner from 5 to 7, the spark copy becomes the effect's first
		// child, and m_onTriggeredEvent fires once.
		raiser.GetComponent<GameEventResponder>().TriggerEvent(GameEventTrigger.OnCollide, raiser);
		Assert.Equal(7, health.currentHealth);
		Assert.Equal("Spark(Clone)", effect.transform.GetChild(0).name);
		Assert.Equal(1, invoked[0]);

		UnityEngine.Object.Destroy(effect.gameObject);
		EngineHost.RunFrame();
		// After removal, the same event neither heals nor fires.
		raiser.GetComponent<GameEventResponder>().TriggerEvent(GameEventTrigger.OnCollide, raiser);
		Assert.Equal(7, health.currentHealth);
		Assert.Equal(1, invoked[0]);
	}

	[Fact]
	public void RefusedEffectLeavesNothingBehind()
	{
		MakeGame();
		GameObject dead = MakePuck(m_human);
		GameObject rock = new GameObject("Rock");
		EngineHost.RunFrame();
		// Health 0, set after the first frame, makes this puck count as dead, so the buff must be
		// refused.
		dead.GetComponent<HealthComponent>().currentHealth = 0;

		Prefab<MaxDamageBuff>().ApplyToTarget(dead, null);
		// No MovementComponent: a friction modifier can't target it.
		Prefab<FrictionModifierEffect>().ApplyToTarget(rock, null);
		EngineHost.RunFrame();

		Assert.True(dead.GetComponentInChildren<DurationEffect>() == null);
		Assert.True(rock.GetComponentInChildren<DurationEffect>() == null);
		// Refusing an effect must log no errors.
		Assert.Empty(Debug.errors);
	}

	[Fact]
	public void DurationEffectRunsOutAfterItsTurns()
	{
		MakeGame();
		GameObject puck = MakePuck(m_human);
		puck.AddComponent<MovementComponent>();
		Rigidbody2D body = puck.GetComponent<Rigidbody2D>();
		body.drag = 0.5f;
		EngineHost.RunFrame();
		FrictionModifierEffect slow = Prefab<FrictionModifierEffect>();
		slow.m_frictionAmount = 4;
		slow.m_turns = 2;

		slow.ApplyToTarget(puck, null);
		// One turn end of two: drag is still the modifier's 4.
		GameEventBroadcaster.Broadcast(GameEventTrigger.OnTurnEnd, null);
		EngineHost.RunFrame();
		Assert.Equal(4f, body.drag);

		GameEventBroadcaster.Broadcast(GameEventTrigger.OnTurnEnd, null);
		EngineHost.RunFrame();
		// At the second turn end the effect runs out, drag returns to the body's 0.5 and the
		// effect object is gone.
		Assert.Equal(0.5f, body.drag);
		Assert.True(puck.GetComponentInChildren<FrictionModifierEffect>() == null);
	}

	[Fact]
	public void EffectGoesWithItsTarget()
	{
		MakeGame();
		GameObject puck = MakePuck(m_human);
		EngineHost.RunFrame();
		TriggerOnGlobalEvent trigger = Prefab<TriggerOnGlobalEvent>();
		trigger.m_globalEvent = GameEventTrigger.OnCollide;
		trigger.m_onTriggeredEvent = new GameEvent();
		trigger.ApplyToTarget(puck, null);
		int[] invoked = CountTriggers(puck.GetComponentInChildren<PermanentEffect>());
		GameEventBroadcaster.Broadcast(GameEventTrigger.OnCollide, null);
		Assert.Equal(1, invoked[0]);

		// Destroying the target removes its child effect with it, so a later broadcast no longer
		// reaches the listener.
		UnityEngine.Object.Destroy(puck);
		EngineHost.RunFrame();
		GameEventBroadcaster.Broadcast(GameEventTrigger.OnCollide, null);
		Assert.Equal(1, invoked[0]);
	}
}
