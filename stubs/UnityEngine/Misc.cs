// Stand-in for the Unity engine (not Unity's code): Time, Random, Resources, TextAsset, Debug, PlayerPrefs, Application and Camera.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	/// <summary>Each frame lasts 0.02 s of real time; game time advances by 0.02 * timeScale.</summary>
	public static class Time
	{
		internal static double s_time;
		internal static double s_realtime;

		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; private set; }

		public static float time
		{
			get { return (float)s_time; }
		}

		public static float deltaTime
		{
			get { return 0.02f * timeScale; }
		}

		/// <summary>The length of the one fixed step of each frame, before timeScale.</summary>
		public static float fixedDeltaTime
		{
			get { return 0.02f; }
		}

		public static float unscaledDeltaTime
		{
			get { return 0.02f; }
		}

		internal static void Advance()
		{
			frameCount++;
			s_time += deltaTime;
			s_realtime += unscaledDeltaTime;
		}

		internal static void Reset()
		{
			s_time = 0;
			s_realtime = 0;
			frameCount = 0;
			timeScale = 1f;
		}
	}

	public static class Random
	{
		private static readonly System.Random s_random = new System.Random();

		/// <summary>Between 0 and 1, both included.</summary>
		public static float value
		{
			get { return (float)s_random.Next(0, 16777217) / 16777216f; }
		}

		/// <summary>min included, max excluded (min when max &lt;= min).</summary>
		public static int Range(int min, int max)
		{
			return max <= min ? min : s_random.Next(min, max);
		}

		/// <summary>Both ends included.</summary>
		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}
	}

	public class TextAsset : Object
	{
		private readonly string m_text;

		public TextAsset(string text)
		{
			m_text = text;
		}

		public string text
		{
			get { return m_text; }
		}
	}

	/// <summary>
	/// Finds the assets the host registered (EngineHost.RegisterResource). A component type finds the component
	/// on a registered prefab. A TextAsset path with nothing registered reads Resources/&lt;path&gt;.txt beside the program.
	/// </summary>
	public static class Resources
	{
		internal static readonly List<KeyValuePair<string, Object>> s_assets = new List<KeyValuePair<string, Object>>();

		public static T Load<T>(string path) where T : Object
		{
			return (T)Load(path, typeof(T));
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			path = path.Trim('/');
			foreach (KeyValuePair<string, Object> pair in s_assets)
			{
				Object found = pair.Key == path ? AsType(pair.Value, systemTypeInstance) : null;
				if (found != null)
				{
					return found;
				}
			}
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
			if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)) && File.Exists(file))
			{
				return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
			}
			return null;
		}

		/// <summary>The matching assets registered directly in that folder.</summary>
		public static T[] LoadAll<T>(string path) where T : Object
		{
			path = path.Trim('/');
			var result = new List<T>();
			foreach (KeyValuePair<string, Object> pair in s_assets)
			{
				int slash = pair.Key.LastIndexOf('/');
				string folder = slash < 0 ? "" : pair.Key.Substring(0, slash);
				if (folder == path && AsType(pair.Value, typeof(T)) is T found)
				{
					result.Add(found);
				}
			}
			return result.ToArray();
		}

		private static Object AsType(Object asset, Type type)
		{
			if (type.IsInstanceOfType(asset))
			{
				return asset;
			}
			if (asset is GameObject go && typeof(Component).IsAssignableFrom(type))
			{
				foreach (Component c in go.m_components)
				{
					if (type.IsInstanceOfType(c))
					{
						return c;
					}
				}
			}
			return null;
		}
	}

	/// <summary>Writes to the console; errors are also kept in Debug.errors.</summary>
	public static class Debug
	{
		/// <summary>The messages of LogError since the scene was last cleared (not Unity's; for tests).</summary>
		public static List<string> errors = new List<string>();

		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void LogWarning(object message)
		{
			Console.WriteLine("Warning: " + message);
		}

		public static void LogError(object message)
		{
			errors.Add(message?.ToString());
			Console.WriteLine("Error: " + message);
		}
	}

	/// <summary>Kept in memory; EngineHost.ClearScene empties it.</summary>
	public static class PlayerPrefs
	{
		private static readonly Dictionary<string, int> s_values = new Dictionary<string, int>();

		public static int GetInt(string key, int defaultValue = 0)
		{
			return s_values.TryGetValue(key, out int value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			s_values[key] = value;
		}

		public static void DeleteAll()
		{
			s_values.Clear();
		}
	}

	public static class Application
	{
		/// <summary>Set by EngineHost.SetPlatform; WindowsEditor after ClearScene.</summary>
		public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.WindowsEditor;

		/// <summary>The address last opened (not Unity's; for tests).</summary>
		public static string lastOpenedURL { get; internal set; }

		public static void OpenURL(string url)
		{
			lastOpenedURL = url;
		}
	}

	public class Camera : Behaviour
	{
		/// <summary>The first enabled Camera on an active object in the scene.</summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject go in EngineHost.s_objects)
				{
					Camera camera = go.GetComponent<Camera>();
					if (camera != null && camera.enabled && EngineHost.IsLive(go))
					{
						return camera;
					}
				}
				return null;
			}
		}
	}
}
