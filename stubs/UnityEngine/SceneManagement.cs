// Stand-in for the Unity engine (not Unity's code): UnityEngine.SceneManagement, scenes known by name only.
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

	/// <summary>
	/// Keeps the active scene's name. LoadScene makes the named scene active; it neither builds nor clears
	/// objects (the host builds what a test needs). New objects belong to the scene active when they are made.
	/// </summary>
	public static class SceneManager
	{
		internal const string DefaultScene = "Main";
		internal static string s_activeScene = DefaultScene;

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
	}
}
