using UnityEngine;

/// <summary>
/// Shows and hides the overlay that covers the screen while an action such as a purchase is
/// pending.
/// </summary>
public class WaitForActionOverlay : MonoBehaviour
{
	public GameObject m_overlay;

	static WaitForActionOverlay s_instance;

	public static WaitForActionOverlay Get()
	{
		return s_instance;
	}

	void Awake()
	{
		s_instance = this;
	}

	public void ShowWaitOverlay()
	{
		m_overlay.SetActive(true);
	}

	public void HideWaitOverlay()
	{
		m_overlay.SetActive(false);
	}
}
