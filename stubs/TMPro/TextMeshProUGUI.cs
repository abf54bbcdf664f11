// Stand-in for the TextMesh Pro package (not its code): a UI text component that holds its text.
using UnityEngine;

namespace TMPro
{
	public class TextMeshProUGUI : MonoBehaviour
	{
		public string text = "";
	}
}
