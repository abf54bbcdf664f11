using System.Collections;
using System.Reflection;
using UnityEngine;
using Xunit;

// The scripts keep static state (singletons, the global event lists), so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test: each test starts from an empty scene with no global event listeners.
/// </summary>
public abstract class SceneTest
{
	protected SceneTest()
	{
		EngineHost.ClearScene();
		GlobalEvents().Clear();
	}

	private static IDictionary GlobalEvents()
	{
		return (IDictionary)typeof(GameEventBroadcaster).GetField("s_listeners", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
	}

	/// <summary>How many listeners the global events hold for the trigger.</summary>
	protected static int GlobalListeners(GameEventTrigger trigger)
	{
		IDictionary lists = GlobalEvents();
		FieldInfo calls = typeof(UnityEngine.Events.UnityEvent<GameObject, GameEventArgs>).GetField("m_calls", BindingFlags.NonPublic | BindingFlags.Instance);
		return lists.Contains(trigger) ? ((ICollection)calls.GetValue(lists[trigger])).Count : 0;
	}
}
