using UnityEngine;

/// <summary>
/// Effect that is applied once and gone at once.
/// </summary>
public abstract class InstantEffect : DurationEffect
{
	protected override void StartDuration()
	{
		RemoveEffect();
	}
}
