using UnityEngine;

/// <summary>
/// A room's story, shown from its first page.
/// </summary>
public class StorySystem : MonoBehaviour
{
	public GameObject m_firstPage;

	public void BeginStory()
	{
		m_firstPage.SetActive(true);
	}
}
