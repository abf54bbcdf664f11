using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Plays its Animator states one after another, each for its time, then invokes its finished
/// event and, as set, hides its parent and removes itself.
/// </summary>
public class AnimationQueue : MonoBehaviour
{
	[Serializable]
	public class QueuedAnimation
	{
		public string stateName;
		public float duration;
	}

	public QueuedAnimation[] m_animations;
	public bool m_playOnStart = true;
	public bool m_hideParentWhenDone;
	public bool m_destroyWhenDone = true;
	public UnityEvent m_onFinished = new UnityEvent();

	void Start()
	{
		if (m_playOnStart)
		{
			PlayAnimation();
		}
	}

	public void PlayAnimation()
	{
		StartCoroutine(PlayQueue());
	}

	IEnumerator PlayQueue()
	{
		Animator animator = GetComponent<Animator>();
		foreach (QueuedAnimation animation in m_animations)
		{
			animator.Play(animation.stateName);
			yield return new WaitForSeconds(animation.duration);
		}

		m_onFinished.Invoke();

		if (m_destroyWhenDone)
		{
			Destroy(gameObject);
		}
		if (m_hideParentWhenDone)
		{
			transform.parent.gameObject.SetActive(false);
		}
	}
}
