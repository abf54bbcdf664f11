using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The object's list of tags.
/// </summary>
public class MultiTag : MonoBehaviour
{
	public List<string> m_tags = new List<string>();

	public bool HasTag(string tag)
	{
		return m_tags.Contains(tag);
	}

	public void AddTag(string tag)
	{
		m_tags.Add(tag);
	}
}
