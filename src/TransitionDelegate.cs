using System.Collections;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Plays the transition on its Animator and calls back once the transition time has passed.
/// </summary>
public class TransitionDelegate : MonoBehaviour
{
	public float m_transitionTime = 1.0f;

	private Animator m_animator;

	protected virtual void Awake()
	{
		m_animator = GetComponent<Animator>();
	}

	public void StartTransition(UnityAction onDone)
	{
		m_animator.Play("Transition");
		StartCoroutine(CallAfterTransition(onDone));
	}

	IEnumerator CallAfterTransition(UnityAction onDone)
	{
		// Real time, so a slowed or frozen game does not hold up the transition.
		yield return new WaitForSecondsRealtime(m_transitionTime);
		onDone();
	}
}
