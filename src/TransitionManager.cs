using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Plays the transition on its Animator and loads the scene once the transition time has passed.
/// </summary>
public class TransitionManager : TransitionDelegate
{
	static TransitionManager s_instance;

	public static TransitionManager Get()
	{
		return s_instance;
	}

	protected override void Awake()
	{
		base.Awake();
		s_instance = this;
	}

	public void TransitionToScene(string sceneName)
	{
		StartTransition(() =>
		{
			Debug.Log("Loading Scene: " + sceneName);
			SceneManager.LoadScene(sceneName);
		});
	}
}
