using GameSparks.Api.Requests;
using UnityEngine;

/// <summary>
/// Sends the game's analytics events through GameSparks.
/// </summary>
public class GameSparksManager : MonoBehaviour
{
	static GameSparksManager s_instance;

	public static GameSparksManager Get()
	{
		return s_instance;
	}

	void Awake()
	{
		s_instance = this;
	}

	/// <summary>
	/// eventName names the chest, e.g. "ChestID3".
	/// </summary>
	public void FireChestRecievedAnalytics(string eventName)
	{
		new LogEventRequest().SetEventKey("ChestRecieved").SetEventAttribute("Chest", eventName).Send();
	}

	/// <summary>
	/// reason says why the level ended, e.g. "Restart".
	/// </summary>
	public void FireEndLevelAnalytics(string reason)
	{
		new LogEventRequest().SetEventKey("EndLevel").SetEventAttribute("Reason", reason).Send();
	}
}
