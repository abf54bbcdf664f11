using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads its menu scenes additively at Start, keeps those that register with it and swaps between
/// them without loading; any other scene is loaded as usual.
/// </summary>
public class MenuPreloadManager : MonoBehaviour
{
	[Header("Menu scenes to preload")]
	public string[] m_menuScenes;

	private Dictionary<string, MenuPreloadChild> m_scenes = new Dictionary<string, MenuPreloadChild>();
	private MenuPreloadChild m_activeScene;

	static MenuPreloadManager s_instance;

	public static MenuPreloadManager Get()
	{
		return s_instance;
	}

	public MenuPreloadChild activeScene
	{
		set { m_activeScene = value; }
	}

	void Awake()
	{
		s_instance = this;
	}

	/// <summary>
	/// The active scene is already loaded; each other menu scene registers, hidden, as it loads.
	/// </summary>
	void Start()
	{
		string activeSceneName = SceneManager.GetActiveScene().name;
		foreach (string sceneName in m_menuScenes)
		{
			if (sceneName != activeSceneName)
			{
				SceneManager.LoadScene(sceneName, LoadSceneMode.Additive);
			}
		}
	}

	public void RegisterSceneInfo(string sceneName, MenuPreloadChild child)
	{
		m_scenes[sceneName] = child;
	}

	public void GoToScene(string sceneName)
	{
		MenuPreloadChild child;
		if (!m_scenes.TryGetValue(sceneName, out child))
		{
			Debug.Log("Loading Scene: " + sceneName);
			SceneManager.LoadScene(sceneName);
			return;
		}

		// The scene showing is hidden before the new one is shown, so only one menu is visible.
		if (m_activeScene != null)
		{
			m_activeScene.SetSceneToInactive();
		}
		child.SetSceneToActive();
		m_activeScene = child;
	}
}
