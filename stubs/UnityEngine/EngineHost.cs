// Stand-in for the Unity engine (not Unity's code): the host's frame loop and message sending; EngineHost is not Unity's API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	/// <summary>
	/// Plays the engine for tests and the example. A frame: Start (for enabled behaviours not yet started), one
	/// fixed step (FixedUpdate, then bodies move), Update, coroutine steps, then the destroys of the frame.
	/// </summary>
	public static class EngineHost
	{
		internal static readonly List<GameObject> s_objects = new List<GameObject>();
		internal static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		private static readonly List<Object> s_pendingDestroys = new List<Object>();
		private static readonly Dictionary<(Type, string), MethodInfo> s_messages = new Dictionary<(Type, string), MethodInfo>();

		public static void RunFrames(int n)
		{
			for (int i = 0; i < n; i++)
			{
				RunFrame();
			}
		}

		public static void RunFrame()
		{
			Time.Advance();
			ForEachLive(c => !c.m_started, c =>
			{
				c.m_started = true;
				Send(c, "Start");
			});
			if (Time.deltaTime > 0f)
			{
				ForEachLive(c => c.m_started, c => Send(c, "FixedUpdate"));
				Physics2D.Step(Time.deltaTime);
			}
			ForEachLive(c => c.m_started, c => Send(c, "Update"));
			foreach (Coroutine coroutine in s_coroutines.ToArray())
			{
				if (coroutine.m_owner.m_destroyed || !IsLive(coroutine.m_owner.gameObject))
				{
					coroutine.m_done = true;
				}
				coroutine.Step();
			}
			s_coroutines.RemoveAll(c => c.m_done);
			while (s_pendingDestroys.Count > 0)
			{
				Object obj = s_pendingDestroys[0];
				s_pendingDestroys.RemoveAt(0);
				DestroyNow(obj);
			}
		}

		/// <summary>An asset GameObject: not in the scene, no messages. Children parented under it are assets too.</summary>
		public static GameObject MakePrefab(string name)
		{
			var prefab = new GameObject(name);
			prefab.m_isPrefab = true;
			return prefab;
		}

		/// <summary>Resources.Load(path) and Resources.LoadAll(folder of path) find the asset.</summary>
		public static void RegisterResource(string path, Object asset)
		{
			Resources.s_assets.Add(new KeyValuePair<string, Object>(path.Trim('/'), asset));
		}

		/// <summary>SceneManager.LoadScene(name, LoadSceneMode.Additive) runs build; the objects it makes belong to that scene.</summary>
		public static void RegisterScene(string name, Action build)
		{
			SceneManager.s_builders[name] = build;
		}

		public static void SetPlatform(RuntimePlatform platform)
		{
			Application.platform = platform;
		}

		/// <summary>Drops every object without messages, and resets time, prefs, scenes, application and resources.</summary>
		public static void ClearScene()
		{
			foreach (GameObject go in s_objects)
			{
				go.m_destroyed = true;
				foreach (Component c in go.m_components)
				{
					c.m_destroyed = true;
				}
			}
			s_objects.Clear();
			s_coroutines.Clear();
			s_pendingDestroys.Clear();
			Time.Reset();
			PlayerPrefs.DeleteAll();
			SceneManager.s_activeScene = SceneManager.DefaultScene;
			SceneManager.s_builders.Clear();
			Application.platform = RuntimePlatform.WindowsEditor;
			Application.lastOpenedURL = null;
			Resources.s_assets.Clear();
			Debug.errors.Clear();
		}

		internal static bool IsLive(GameObject go)
		{
			return !go.m_destroyed && go.activeInHierarchy && !go.isAsset;
		}

		/// <summary>Calls action for each component of the live objects that passes the test and is on, checking again just before each call.</summary>
		private static void ForEachLive(Predicate<Component> test, Action<Component> action)
		{
			foreach (GameObject go in s_objects.ToArray())
			{
				foreach (Component c in go.m_components.ToArray())
				{
					if (!c.m_destroyed && IsLive(go) && c.isOn && test(c))
					{
						action(c);
					}
				}
			}
		}

		/// <summary>Brings the subtree's components to their state: Awake once live, OnEnable / OnDisable as they turn on or off.</summary>
		internal static void Refresh(GameObject root)
		{
			foreach (GameObject go in root.Subtree())
			{
				foreach (Component c in go.m_components.ToArray())
				{
					Refresh(c);
				}
			}
		}

		internal static void Refresh(Component c)
		{
			bool live = !c.m_destroyed && IsLive(c.gameObject);
			if (live && !c.m_awoken)
			{
				c.m_awoken = true;
				Send(c, "Awake");
				live = !c.m_destroyed && IsLive(c.gameObject);
			}
			if (live && c.isOn && !c.m_enableSent)
			{
				c.m_enableSent = true;
				Send(c, "OnEnable");
			}
			else if (!(live && c.isOn) && c.m_enableSent)
			{
				c.m_enableSent = false;
				Send(c, "OnDisable");
				if (!live && c is MonoBehaviour mb)
				{
					mb.StopAllCoroutines();
				}
			}
		}

		/// <summary>
		/// Calls the message on a MonoBehaviour: the most derived method of that name with at most one parameter,
		/// private ones and base classes' private ones too. An exception is logged, as the engine does.
		/// </summary>
		internal static void Send(Component c, string name, object arg = null)
		{
			if (!(c is MonoBehaviour mb))
			{
				return;
			}
			MethodInfo method = FindMessage(c.GetType(), name);
			if (method == null)
			{
				return;
			}
			try
			{
				object result = method.Invoke(c, method.GetParameters().Length == 0 ? null : new[] { arg });
				if (result is IEnumerator routine)
				{
					mb.StartCoroutine(routine);
				}
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException);
			}
		}

		private static MethodInfo FindMessage(Type type, string name)
		{
			if (s_messages.TryGetValue((type, name), out MethodInfo found))
			{
				return found;
			}
			for (Type t = type; t != null && found == null; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
					{
						found = m;
						break;
					}
				}
			}
			s_messages[(type, name)] = found;
			return found;
		}

		internal static void ScheduleDestroy(Object obj)
		{
			if (!ReferenceEquals(obj, null) && !obj.m_destroyed && !s_pendingDestroys.Contains(obj))
			{
				s_pendingDestroys.Add(obj);
			}
		}

		/// <summary>OnDisable, then OnDestroy for what was awoken; a GameObject takes its children and leaves its parent.</summary>
		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.m_destroyed || obj is Transform)
			{
				return;
			}
			if (obj is Component component)
			{
				DestroyComponents(new List<Component> { component });
				component.gameObject.m_components.Remove(component);
				return;
			}
			if (!(obj is GameObject go))
			{
				obj.m_destroyed = true;
				return;
			}
			List<GameObject> tree = go.Subtree();
			var components = new List<Component>();
			tree.ForEach(o => components.AddRange(o.m_components));
			DestroyComponents(components);
			foreach (GameObject o in tree)
			{
				o.m_destroyed = true;
				s_objects.Remove(o);
			}
			go.transform.SetParentQuietly(null);
		}

		private static void DestroyComponents(List<Component> components)
		{
			foreach (Component c in components)
			{
				if (c.m_enableSent)
				{
					c.m_enableSent = false;
					Send(c, "OnDisable");
				}
			}
			foreach (Component c in components)
			{
				if (c is MonoBehaviour mb)
				{
					mb.StopAllCoroutines();
				}
				if (c.m_awoken)
				{
					Send(c, "OnDestroy");
				}
				c.m_destroyed = true;
			}
		}
	}
}
