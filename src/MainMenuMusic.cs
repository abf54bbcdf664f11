using UnityEngine;

/// <summary>
/// Plays the menu music on this object's AudioSource until a room stops it.
/// </summary>
public class MainMenuMusic : MonoBehaviour
{
	private AudioSource m_audioSource;

	static MainMenuMusic s_instance;

	void Awake()
	{
		s_instance = this;
		m_audioSource = GetComponent<AudioSource>();
	}

	void Start()
	{
		m_audioSource.Play();
	}

	/// <summary>
	/// Does nothing when no menu music is in the scene.
	/// </summary>
	public static void StopPlaying()
	{
		if (s_instance != null)
		{
			s_instance.m_audioSource.Stop();
		}
	}
}
