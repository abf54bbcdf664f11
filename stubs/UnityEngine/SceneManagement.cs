// Stand-in for the Unity engine (not Unity's code): UnityEngine.SceneManagement, scenes known by name only.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		private readonly string m_name;

		internal Scene(string name)
		{
			m_name = name;
		}

		public string name
		{
			get { return m_name; }
		}
	}

	/// <summary>Only additive loads take a mode; LoadScene(name) is the single load.</summary>
	public enum LoadSceneMode
	{
		Additive
	}

	/// <summary>
	/// Keeps the active scene's name. LoadScene(name) makes the named scene active; it neither builds nor clears
	/// objects (the host builds what a test needs). An additive load builds what the host registered for the
	/// scene. New objects belong to the scene active when they are made, or to the scene being loaded additively.
	/// </summary>
	public static class SceneManager
	{
		internal const string DefaultScene = "Main";
		internal static string s_activeScene = DefaultScene;
		internal static string s_loadingScene;
		internal static readonly Dictionary<string, Action> s_builders = new Dictionary<string, Action>();

		public static Scene GetActiveScene()
		{
			return new Scene(s_activeScene);
		}

		public static bool SetActiveScene(Scene scene)
		{
			s_activeScene = scene.name;
			return true;
		}

		public static void LoadScene(string sceneName)
		{
			s_activeScene = sceneName;
		}

		/// <summary>Runs the builder the host registered for the scene (EngineHost.RegisterScene); the active scene stays.</summary>
		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			s_loadingScene = sceneName;
			s_builders[sceneName]();
			s_loadingScene = null;
		}
	}
}
