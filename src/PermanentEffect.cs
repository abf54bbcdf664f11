using UnityEngine;

/// <summary>
/// Effect that never runs out: it goes only with its target or when its copy is destroyed.
/// </summary>
public abstract class PermanentEffect : DurationEffect
{
	protected override void StartDuration()
	{
	}
}
