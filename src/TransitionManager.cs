using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Plays the transition on its Animator and loads the scene once the transition time has passed.
/// </summary>
public class TransitionManager : MonoBehaviour
{
	public float m_transitionTime = 1.0f;

	private Animator m_animator;

	static TransitionManager s_instance;

	public static TransitionManager Get()
	{
		return s_instance;
	}

	void Awake()
	{
		s_instance = this;
		m_animator = GetComponent<Animator>();
	}

	public void TransitionToScene(string sceneName)
	{
		m_animator.Play("Transition");
		StartCoroutine(LoadAfterTransition(sceneName));
	}

	IEnumerator LoadAfterTransition(string sceneName)
	{
		// Real time, so a slowed or frozen game does not hold up the scene change.
		yield return new WaitForSecondsRealtime(m_transitionTime);
		Debug.Log("Loading Scene: " + sceneName);
		SceneManager.LoadScene(sceneName);
	}
}
