using UnityEngine;
using TMPro;

/// <summary>
/// Shows the time left until targetTime, a Unix time in seconds, as hours:minutes:seconds in the
/// text on its object while enabled.
/// </summary>
public class CountDownToFinishTraining : MonoBehaviour
{
	private int m_targetTime = 0;
	private TextMeshProUGUI m_text = null;

	public int targetTime
	{
		set { m_targetTime = value; }
	}

	void Awake()
	{
		m_text = GetComponent<TextMeshProUGUI>();
	}

	void Update()
	{
		// Never below zero: a finished training shows 00:00:00 until it is collected.
		int secondsLeft = Mathf.Max(0, m_targetTime - TrainingManager.GetCurrentTimestamp());
		m_text.text = string.Format("{0:00}:{1:00}:{2:00}", secondsLeft / 3600, secondsLeft / 60 % 60, secondsLeft % 60);
	}
}
