using System.Collections;
using UnityEngine;

/// <summary>
/// Shakes the camera's parent object for a moment, then puts it back where it was.
/// </summary>
public class CameraAnimations : MonoBehaviour
{
	public float m_shakeDuration = 0.3f;
	public float m_shakeDistancePerIntensity = 0.1f;

	private bool m_isShaking;
	private Vector3 m_restPosition;

	/// <summary>
	/// The shake's distance is in proportion to the intensity. It runs in real time, so it plays
	/// through a hit-stop.
	/// </summary>
	public void InvokeCameraShake(float intensity)
	{
		// A new shake replaces a running one but keeps the first rest position.
		if (!m_isShaking)
		{
			m_restPosition = transform.localPosition;
		}
		StopAllCoroutines();
		StartCoroutine(Shake(intensity * m_shakeDistancePerIntensity));
	}

	IEnumerator Shake(float distance)
	{
		m_isShaking = true;
		float elapsed = 0f;
		while (elapsed < m_shakeDuration)
		{
			Vector3 offset = new Vector3(UnityEngine.Random.Range(-distance, distance), UnityEngine.Random.Range(-distance, distance), 0f);
			transform.localPosition = m_restPosition + offset;
			yield return null;
			elapsed += Time.unscaledDeltaTime;
		}
		transform.localPosition = m_restPosition;
		m_isShaking = false;
	}
}
