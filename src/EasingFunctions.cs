using UnityEngine;

/// <summary>
/// Easing curves for tweens.
/// </summary>
public static class EasingFunctions
{
	public enum EasingMethod
	{
		Linear,
		Quadratic,
		Cubic,
		Sine,
	}

	/// <summary>
	/// One easing curve.
	/// </summary>
	public class EasingFunction
	{
		private EasingMethod m_method;

		public EasingFunction(EasingMethod method)
		{
			m_method = method;
		}

		/// <summary>
		/// Eases in and out: t from 0 to 1 gives 0 to 1, slow at both ends except for Linear.
		/// </summary>
		public float InOut(float t)
		{
			switch (m_method)
			{
				case EasingMethod.Quadratic:
					return t < 0.5f ? 2 * t * t : 1 - Mathf.Pow(-2 * t + 2, 2) / 2;
				case EasingMethod.Cubic:
					return t < 0.5f ? 4 * t * t * t : 1 - Mathf.Pow(-2 * t + 2, 3) / 2;
				case EasingMethod.Sine:
					return -(Mathf.Cos(Mathf.PI * t) - 1) / 2;
				default:
					return t;
			}
		}
	}

	public static EasingFunction Create(EasingMethod method)
	{
		return new EasingFunction(method);
	}
}
