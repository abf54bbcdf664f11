using UnityEngine;

/// <summary>
/// Plays one-shot sounds through its AudioSource and holds the shared bank of clips.
/// </summary>
public class AudioManager : MonoBehaviour
{
	public AudioClip[] m_sharedClips;

	private AudioSource m_audioSource;

	static AudioManager s_instance;

	public static AudioManager Get()
	{
		return s_instance;
	}

	void Awake()
	{
		s_instance = this;
		m_audioSource = GetComponent<AudioSource>();
	}

	/// <summary>
	/// Plays the clip once; a null clip plays nothing.
	/// </summary>
	public static void PlaySound(AudioClip clip, float volume = 1)
	{
		if (clip == null)
		{
			return;
		}
		s_instance.m_audioSource.PlayOneShot(clip, volume);
	}

	/// <summary>
	/// The shared clip of that name, or null. The scripts pass false for the flag; it is not used.
	/// </summary>
	public AudioClip GetSharedAudioClip(string clipName, bool logErrorIfMissing)
	{
		foreach (var clip in m_sharedClips)
		{
			if (clip != null && clip.name == clipName)
			{
				return clip;
			}
		}
		return null;
	}
}
