using UnityEngine;

/// <summary>
/// A hero's ability; AbilityType tells a hero's active ability from its passive one.
/// </summary>
public class AbilityComponent : MonoBehaviour
{
	public enum AbilityType
	{
		Active,
		Passive,
	}
}
