using UnityEngine;

/// <summary>
/// Remembers the object that made it, so damage it causes can be credited to that object.
/// </summary>
public class Spawnable : MonoBehaviour
{
	private GameObject m_creator;

	public GameObject GetCreator()
	{
		return m_creator;
	}

	public void SetCreator(GameObject creator)
	{
		m_creator = creator;
	}
}
