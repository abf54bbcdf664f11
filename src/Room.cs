/*
 * Scene-wide singleton for the current room. Awake counts the HeroSpawnPoint children and listens
 * for hero spawns. Once that count is reached, every active non-kinematic Rigidbody2D is switched
 * to kinematic and recorded, and OnStartGame turns exactly those bodies back to dynamic.
 * DisablePhysicsComponents adds to the same list and also disables the child colliders.
 * GenerateRewards rolls amounts from m_rewards and falls back to a single gold reward when none
 * are set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Room : MonoBehaviour
{
	public GameObject m_storySystem;

	[Serializable]
	public class RoomReward
	{
		public string rewardId;
		public int minAmount;
		public int maxAmount;
		private int m_amount;

		public int amount
		{
			get { return m_amount; }
		}

		public void RandomiseReward()
		{
			// The int overload of Random.Range excludes its upper bound, so 1 is added to make
			// maxAmount a possible reward; with min equal to max, e.g. 50 and 50, it returns 50.
			m_amount = UnityEngine.Random.Range(minAmount, maxAmount + 1);
		}
	}

	public RoomReward[] m_rewards;
	public float m_baseDifficulty = 1.0f;

	public int m_numberOfEnemiesInLevel;


	private int m_numHeroSpawners;
	private int m_numHeroesSpawned;

	static Room s_instance;

	public float baseDifficulty
	{
		get { return m_baseDifficulty; }
		set{ m_baseDifficulty = value; }
	}

	public int numberOfEnemies
	{
		get{return m_numberOfEnemiesInLevel;}
		set{m_numberOfEnemiesInLevel = value ;}
	}

	public static Room Get()
	{
		return s_instance;
	}

	void Awake()
	{
		// A second Room logs and stops here, so it neither replaces the instance nor registers
		// listeners; Get keeps returning the first one.
		if( s_instance != null )
		{
			Debug.LogError("Can't have for than one Room instance");
			return;
		}		
		s_instance = this;
		transform.localPosition = new Vector3(15, 0, -5);
		m_numHeroSpawners = GetComponentsInChildren<HeroSpawnPoint>().Length;
		GameEventBroadcaster.StartListening(GameEventTrigger.OnHeroSpawned, OnHeroSpawned);
		GameEventBroadcaster.StartListening(GameEventTrigger.OnStartGame, OnStartGame);
	}

	private void Start()
	{
		Enemy[] enemies = GetComponentsInChildren<Enemy>();
		// Overwrites any inspector value with the number of active Enemy children found at Start.
		m_numberOfEnemiesInLevel = enemies.Length;
	}

	public void RestartRoom()
	{
		DisablePhysicsComponents();
		GameSparksManager gameSparksManager = GameSparksManager.Get();
		gameSparksManager.FireEndLevelAnalytics("Restart");

		AnimationQueue flipAnimQueue = transform.FindChild("QueueFlipBoard").GetComponent<AnimationQueue>();
		flipAnimQueue.PlayAnimation();
	}

	/// <summary>
	/// Holds the bodies this Room made kinematic, so OnStartGame restores only those and leaves
	/// bodies that were already kinematic alone. Entries are never removed.
	/// </summary>
	List<Rigidbody2D> m_rigidBodiesForcedToKinematic = new List<Rigidbody2D>();

	public void DisablePhysicsComponents()
	{
		var rigidBodies = GetComponentsInChildren<Rigidbody2D>();
		foreach (var rigidBody in rigidBodies)
		{
			if (!rigidBody.isKinematic)
			{
				rigidBody.isKinematic = true;
				m_rigidBodiesForcedToKinematic.Add(rigidBody);
			}
		}

		var colliders = GetComponentsInChildren<Collider2D>();
		foreach (var collider in colliders)
		{
			collider.enabled = false;
		}
	}

	public void PlayStory()
	{
		if (m_storySystem != null)
		{
			m_storySystem.GetComponent<StorySystem>().BeginStory();
		}
	}

	public void DisableAnimator()
	{
		GetComponent<Animator>().enabled = false;
	}

	public void InvokeCameraShake( float intensity )
	{
		Camera.main.GetComponentInParent<CameraAnimations>().InvokeCameraShake(intensity);
	}

	public void InvokeCameraShake()
	{
		Camera.main.GetComponentInParent<CameraAnimations>().InvokeCameraShake(1.5f);
	}

	public RoomReward[] GenerateRewards()
	{
		// With no configured rewards, a single Gold reward is built and stored with min and max
		// both set to the floored gold earned. The roll is therefore fixed: 37.8 gold gives 37.
		if (m_rewards.Length == 0)
		{
			var balanceController = RoomBalanceController.Get();
			var rewardObject = new RoomReward();
			rewardObject.rewardId = "Gold";
			int rewardMinAmount = Mathf.FloorToInt( balanceController.GetGoldEarned() * 1.0f);
			int rewardMaxAmount = Mathf.FloorToInt(balanceController.GetGoldEarned() * 1.0f);
			rewardObject.minAmount = rewardMinAmount;
			rewardObject.maxAmount = rewardMaxAmount;
			m_rewards = new RoomReward[1];
			m_rewards[0] = rewardObject;
		}

		// Every call rerolls all amounts and returns the stored array itself, so arrays returned
		// earlier change as well.
		foreach (var reward in m_rewards)
		{
			reward.RandomiseReward();
		}

		return m_rewards;
	}

	public void OnHeroSpawned(GameObject source, GameEventArgs args)
	{
		m_numHeroesSpawned ++;
		// With no hero spawn points, the counter is above zero after the first event and never
		// equals 0, so bodies are not frozen here.
		if (m_numHeroesSpawned == m_numHeroSpawners)
		{
			GameEventBroadcaster.StopListening(GameEventTrigger.OnHeroSpawned, OnHeroSpawned);
			var rigidBodies = GetComponentsInChildren<Rigidbody2D>();
			foreach (var rigidBody in rigidBodies)
			{
				if (!rigidBody.isKinematic)
				{
					rigidBody.isKinematic = true;
					m_rigidBodiesForcedToKinematic.Add(rigidBody);
				}
			}
		}
	}

	public void OnStartGame(GameObject source, GameEventArgs args)
	{
		GameEventBroadcaster.StopListening(GameEventTrigger.OnStartGame, OnStartGame);
		foreach (var rigidbody in m_rigidBodiesForcedToKinematic)
		{
			rigidbody.isKinematic = false;
		}
	}
}
