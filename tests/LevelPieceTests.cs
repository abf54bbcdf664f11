/*
 * Tests for single room pieces. Each test builds its objects in code, runs an engine frame, then
 * drives the pieces by sending collision or trigger messages or by calling their methods. It then
 * checks health, velocities, animator states and listener counts. Objects and hits come from the
 * RoomScene builders, which are imported statically along with the switch and shooter enum values.
 * xUnit makes a fresh instance for each test, so the switch counter starts at zero, and Dispose
 * fails the test if any error was logged.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static RoomScene;
using static OnHitSwitch.SwitchTypes;
using static ShootProjectileDirect.ShootProjectileType;

/// <summary>The room's pieces (walls, hole, switches, shooter, cog, edge circle, fling).</summary>
public class LevelPieceTests : SceneTest, System.IDisposable
{
	/// <summary>
	/// Counts every event raised by the switches MakeSwitch builds; the switch test expects 7 by
	/// its end.
	/// </summary>
	private int m_switchHits;

	/// <summary>
	/// xUnit calls Dispose after each test, so an error logged anywhere during the test fails it.
	/// </summary>
	public void Dispose()
	{
		Assert.Empty(Debug.errors);
	}

	/// <summary>
	/// Compares each axis to three decimal places, which absorbs float error from rotations and
	/// physics steps.
	/// </summary>
	private static void AssertNear(Vector2 expected, Vector2 actual)
	{
		Assert.Equal(expected.x, actual.x, 3);
		Assert.Equal(expected.y, actual.y, 3);
	}

	[Fact]
	public void HealthWall_DamagesOrHealsByAmountOrPercent_PushesBack_AndSkipsExcluded()
	{
		Game game = MakeGame();
		HealthComponent target = MakeCharacter(game.enemyPlayer);
		target.transform.position = new Vector3(1f, 0f, 0f);
		Rigidbody2D body = target.GetComponent<Rigidbody2D>();
		body.drag = 1f;
		body.mass = 2f;
		var wall = new GameObject("Wall").AddComponent<HealthWalls>();
		wall.m_wallType = HealthWalls.WallType.Damage;
		wall.m_damageType = HealthWalls.AmountType.AbsoluteDamage;
		wall.m_absoluteDamage = 3;
		wall.m_pushBackForce = 3f;
		EngineHost.RunFrame();

		// Absolute damage of 3 takes the 10-health target to 7. Push-back force 3 on the mass-2
		// body is expected to leave velocity (3, 0), pointing from the wall at the origin toward
		// the target at x = 1.
		Hit(wall, target.gameObject);
		Assert.Equal(7, target.currentHealth);
		AssertNear(new Vector2(3f, 0f), body.velocity);

		wall.m_pushBackForce = 0f;
		wall.m_wallType = HealthWalls.WallType.Healing;
		wall.m_damageType = HealthWalls.AmountType.PercentageDamage;
		wall.m_percentageDamage = 0.25f;
		// Push-back is zeroed so this step checks only health; a 25 percent heal brings 7 back to
		// the full 10.
		Hit(wall, target.gameObject);
		Assert.Equal(10, target.currentHealth);

		EngineHost.RunFrames(10);
		wall.m_wallType = HealthWalls.WallType.Damage;
		// Once the target has an Enemy component, m_affectEnemies decides the hit: with it false
		// health stays 10, and with it true the same 3 damage leaves 7.
		target.gameObject.AddComponent<Enemy>();
		wall.m_affectEnemies = false;
		Hit(wall, target.gameObject);
		Assert.Equal(10, target.currentHealth);
		wall.m_affectEnemies = true;
		Hit(wall, target.gameObject);
		Assert.Equal(7, target.currentHealth);
	}

	[Fact]
	public void KillHole_KillsTurnsSolid_AndResetsOnTurnEnd()
	{
		Game game = MakeGame();
		HealthComponent victim = MakeCharacter(game.enemyPlayer);
		MakeCharacter(game.enemyPlayer);
		Collider2D victimCollider = victim.gameObject.AddComponent<CircleCollider2D>();
		Collider2D secondCollider = MakeCharacter(game.enemyPlayer).gameObject.AddComponent<CircleCollider2D>();
		Collider2D thirdCollider = MakeCharacter(game.enemyPlayer).gameObject.AddComponent<CircleCollider2D>();
		var holeGo = new GameObject("Hole");
		Collider2D trigger = holeGo.AddComponent<CircleCollider2D>();
		trigger.isTrigger = true;
		Animator animator = holeGo.AddComponent<Animator>();
		var hole = holeGo.AddComponent<InstantKillHole>();
		hole.m_deathTrapType = InstantKillHole.TrapTypes.ResetOnTurnEnd;
		EngineHost.RunFrame();
		// The OnTurnEnd listener count after setup is the baseline; the hole must be back to it
		// once the trap resets, and again after the hole is destroyed.
		int listening = GlobalListeners(GameEventTrigger.OnTurnEnd);

		// Touching the trigger destroys the victim by the next frame and turns the collider solid;
		// the up animation then settles into waiting until a turn ends.
		holeGo.SendMessage("OnTriggerStay2D", victimCollider);
		EngineHost.RunFrame();
		Assert.True(victim == null);
		Assert.False(trigger.isTrigger);
		Assert.Equal("DeathTrapUp", animator.currentState);
		hole.TrapUpFinishAnimate();
		Assert.Equal("DeathTrapWaiting", animator.currentState);

		// Ending the turn starts the down animation, and the collider becomes a trigger again only
		// when that animation finishes.
		game.RegisterCheckForEndOfTurn();
		EngineHost.RunFrame();
		Assert.Equal("DeathTrapDown", animator.currentState);
		hole.TrapDownFinishAnimate();
		Assert.True(trigger.isTrigger);
		Assert.Equal(listening, GlobalListeners(GameEventTrigger.OnTurnEnd));

		// A turn end during the up animation lowers the trap after it; the next kill then holds the trap up again.
		holeGo.SendMessage("OnTriggerStay2D", secondCollider);
		game.RegisterCheckForEndOfTurn();
		EngineHost.RunFrame();
		hole.TrapUpFinishAnimate();
		Assert.Equal("DeathTrapDown", animator.currentState);
		hole.TrapDownFinishAnimate();
		holeGo.SendMessage("OnTriggerStay2D", thirdCollider);
		hole.TrapUpFinishAnimate();
		Assert.Equal("DeathTrapWaiting", animator.currentState);
		// At this point the trap is held up by the third kill; destroying it must still leave no
		// OnTurnEnd listener behind.
		UnityEngine.Object.Destroy(holeGo);
		EngineHost.RunFrame();
		Assert.Equal(listening, GlobalListeners(GameEventTrigger.OnTurnEnd));
	}

	/// <summary>
	/// Builds a switch feedback prefab whose single 0.1-second animation runs through an
	/// AnimationQueue; hideParent says whether its parent is hidden when the queue ends.
	/// </summary>
	private static GameObject MakeSwitchAnimation(string state, bool hideParent)
	{
		GameObject prefab = EngineHost.MakePrefab(state);
		prefab.AddComponent<Animator>();
		var queue = prefab.AddComponent<AnimationQueue>();
		queue.m_animations = Anim(state, 0.1f);
		queue.m_hideParentWhenDone = hideParent;
		return prefab;
	}

	/// <summary>
	/// Every switch gets the same Off and On animations and adds its events to m_switchHits. The
	/// target is the object a toggle or once switch hides and shows.
	/// </summary>
	private OnHitSwitch MakeSwitch(OnHitSwitch.SwitchTypes type, GameObject target)
	{
		var hitSwitch = new GameObject("Switch").AddComponent<OnHitSwitch>();
		hitSwitch.m_switchType = type;
		hitSwitch.m_switchTarget = target;
		hitSwitch.m_onDisableAnimation = MakeSwitchAnimation("Off", true);
		hitSwitch.m_onEnableAnimation = MakeSwitchAnimation("On", false);
		hitSwitch.m_switchTrigger.AddListener(() => m_switchHits++);
		return hitSwitch;
	}

	[Fact]
	public void Switches_FireTheirEvent_ToggleHidesAndShowsItsTarget_OnceTypesStopAfterOneHit()
	{
		var ball = new GameObject("Ball");
		var gate = new GameObject("Gate");
		var door = new GameObject("Door");
		var lamp = new GameObject("Lamp");
		OnHitSwitch toggle = MakeSwitch(Toggle, gate);
		OnHitSwitch once = MakeSwitch(OnceOnly, door);
		OnHitSwitch always = MakeSwitch(EventAlways, lamp);
		OnHitSwitch eventOnce = MakeSwitch(EventOnce, new GameObject("Bell"));
		EngineHost.RunFrame();

		// The second toggle hit comes while the hide animation plays, so only the event fires.
		Hit(toggle, ball);
		Hit(toggle, ball);
		Hit(once, ball);
		Hit(always, ball);
		Hit(always, ball);
		Hit(eventOnce, ball);
		// Only the toggle's Off animation sits under its target now. Ten frames later its
		// 0.1-second queue has ended, so the gate and door are hidden and the animation object is
		// gone. The event-only lamp is untouched, and both one-hit switches are destroyed.
		Assert.Equal(1, gate.transform.childCount);
		EngineHost.RunFrames(10);
		Assert.False(gate.activeSelf || door.activeSelf);
		Assert.True(lamp.activeSelf && lamp.transform.childCount == 0);
		Assert.True(once == null && eventOnce == null);
		Assert.Equal(0, gate.transform.childCount);

		// A third toggle hit shows the gate again through the On animation, which leaves nothing
		// under it. The destroyed once switch adds no event, so the count is 2 + 1 + 2 + 1 from
		// the first round plus this hit, giving 7.
		Hit(toggle, ball);
		Hit(once, ball);
		EngineHost.RunFrames(10);
		Assert.True(gate.activeSelf && gate.transform.childCount == 0);
		Assert.Equal(7, m_switchHits);
	}

	/// <summary>
	/// Each shooter gets its own Level parent so that Shots sees only its darts; the charge-up
	/// visual lasts 0.02 seconds and darts leave at speed 10.
	/// </summary>
	private static ShootProjectileDirect MakeShooter(ShootProjectileDirect.ShootProjectileType type)
	{
		GameObject turret = Child(new GameObject("Level"), "Turret");
		GameObject dart = EngineHost.MakePrefab("Dart");
		dart.AddComponent<Rigidbody2D>();
		dart.AddComponent<Spawnable>();
		var ranged = turret.AddComponent<RangedAttack>();
		ranged.m_projectilePrefab = dart;
		ranged.m_projectileSpeed = 10f;
		GameObject charge = EngineHost.MakePrefab("Charge");
		charge.AddComponent<Animator>();
		charge.AddComponent<AnimationQueue>().m_animations = Anim("Charge", 0.02f);
		var shooter = turret.AddComponent<ShootProjectileDirect>();
		shooter.projectileType = type;
		shooter.m_chargeUpVisual = charge;
		shooter.m_attachVisualAsChild = true;
		return shooter;
	}

	/// <summary>
	/// Reads the velocities of the darts under the turret's parent, after checking that each dart
	/// names the turret as its creator.
	/// </summary>
	private static Vector2[] Shots(ShootProjectileDirect shooter)
	{
		Spawnable[] shots = shooter.transform.parent.GetComponentsInChildren<Spawnable>();
		Assert.All(shots, s => Assert.Same(shooter.gameObject, s.GetCreator()));
		return shots.Select(s => s.GetComponent<Rigidbody2D>().velocity).ToArray();
	}

	[Fact]
	public void Shooter_FiresEachPatternAfterTheChargeUp_OnlyWhileTheGameIsActive()
	{
		Game game = MakeGame();
		ShootProjectileDirect circle = MakeShooter(RotateAroundACircle);
		circle.m_numberOfProjectiles = 3;
		circle.m_angleIncrease = 90f;
		ShootProjectileDirect aimed = MakeShooter(ShootAtTargets);
		aimed.m_target = new[] { new GameObject("Target") };
		aimed.m_target[0].transform.position = new Vector3(0f, 5f, 0f);
		ShootProjectileDirect random = MakeShooter(RandomDirection);
		EngineHost.RunFrame();

		// Firing only starts the charge-up, so no dart exists until the frames below let it
		// finish.
		circle.FireProjectile();
		aimed.FireProjectile();
		random.FireProjectile();
		Assert.Empty(Shots(circle));
		EngineHost.RunFrames(5);

		// Three darts starting at 0 degrees in 90-degree steps at speed 10 give (10, 0), (0, 10)
		// and (-10, 0). The aimed shooter at the origin flies straight up toward its target at (0,
		// 5), and the random shooter keeps speed 10 in some direction.
		Vector2[] circleShots = Shots(circle);
		Assert.Equal(3, circleShots.Length);
		AssertNear(new Vector2(10f, 0f), circleShots[0]);
		AssertNear(new Vector2(0f, 10f), circleShots[1]);
		AssertNear(new Vector2(-10f, 0f), circleShots[2]);
		AssertNear(new Vector2(0f, 10f), Assert.Single(Shots(aimed)));
		Assert.Equal(10f, Assert.Single(Shots(random)).magnitude, 3);

		// Once the human player is defeated the game is no longer active, so a further fire adds
		// no dart and the count stays 3.
		game.PlayerDefeated(game.humanPlayer);
		circle.FireProjectile();
		EngineHost.RunFrames(5);
		Assert.Equal(3, Shots(circle).Length);
	}

	[Fact]
	public void Cog_SpinsWithItsParentsMovement_IgnoringTinyMoves()
	{
		var cart = new GameObject("Cart");
		var cog = Child(cart, "Cog").AddComponent<RotatingCog>();
		cog.m_cogDirection = RotatingCog.CogDirection.z;
		EngineHost.RunFrame();

		// A 0.02-unit move along x turns the z-axis cog to 358 degrees; the further 0.005 move is
		// too small and leaves it there.
		cart.transform.position = new Vector3(0.02f, 0f, 0f);
		EngineHost.RunFrame();
		Assert.Equal(358f, cog.transform.eulerAngles.z, 2);
		cart.transform.position = new Vector3(0.025f, 0f, 0f);
		EngineHost.RunFrame();
		Assert.Equal(358f, cog.transform.eulerAngles.z, 2);
	}

	[Fact]
	public void CircleEdgeCollider_BuildsAClosedCircle_AndRebuildsWhenTheRadiusChanges()
	{
		var ring = new GameObject("Ring");
		EdgeCollider2D edge = ring.AddComponent<EdgeCollider2D>();
		var circle = ring.AddComponent<CircleEdgeCollider2D>();
		circle.Radius = 2f;
		circle.NumPoints = 4;
		EngineHost.RunFrame();

		// Four points plus one closing point that repeats the first give 5; the ring starts at the
		// top, (0, r), and goes clockwise to (r, 0).
		Assert.Equal(5, edge.pointCount);
		AssertNear(new Vector2(0f, 2f), edge.points[0]);
		AssertNear(new Vector2(2f, 0f), edge.points[1]);
		AssertNear(new Vector2(0f, 2f), edge.points[4]);
		// Changing only Radius rebuilds the points on the next frame, here moving the first point
		// to (0, 1).
		circle.Radius = 1f;
		EngineHost.RunFrame();
		AssertNear(new Vector2(0f, 1f), edge.points[0]);
	}

	[Fact]
	public void Fling_ThrowsTheObjectAlongAMovingContainersPath()
	{
		var crate = new GameObject("Crate");
		Rigidbody body = crate.AddComponent<Rigidbody>();
		body.mass = 2f;
		crate.AddComponent<FlingObjectOutOfLevel>();
		var pot = new GameObject("Pot");
		pot.AddComponent<DeathPop>();
		Rigidbody2D potBody = pot.AddComponent<Rigidbody2D>();
		EngineHost.RunFrame();

		// A slow pot at speed 0.05 does not fling the crate. A pot moving at (3, 4) sends the
		// mass-2 crate off at (6, 8, -20), with a z part that leaves the level plane.
		potBody.velocity = new Vector2(0.05f, 0f);
		crate.SendMessage("OnCollisionEnter", new Collision(pot));
		Assert.Equal(Vector3.zero, body.velocity);
		potBody.velocity = new Vector2(3f, 4f);
		crate.SendMessage("OnCollisionEnter", new Collision(pot));
		Assert.Equal((6f, 8f, -20f), (body.velocity.x, body.velocity.y, body.velocity.z));
	}
}
