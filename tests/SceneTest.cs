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
		var listeners = typeof(GameEventBroadcaster).GetField("s_listeners", BindingFlags.NonPublic | BindingFlags.Static);
		((IDictionary)listeners.GetValue(null)).Clear();
	}
}
