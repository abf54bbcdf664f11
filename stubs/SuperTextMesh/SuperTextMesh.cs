// Stand-in for the Super Text Mesh package (not its code): a text component that holds its Text.
using UnityEngine;

public class SuperTextMesh : MonoBehaviour
{
	[SerializeField] private string m_text = "";

	public string Text
	{
		get { return m_text; }
		set { m_text = value; }
	}
}
