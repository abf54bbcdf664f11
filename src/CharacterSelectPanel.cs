using UnityEngine;
using TMPro;

/// <summary>
/// One hero card on the selection screen: the parts that CharacterSelectionManager fills in.
/// </summary>
public class CharacterSelectPanel : MonoBehaviour
{
	public TextMeshProUGUI characterLevel;
	public TextMeshProUGUI characterStrength;
	public TextMeshProUGUI characterHP;
	public GameObject buyNowButton;
	public GameObject inTrainingButton;
}
