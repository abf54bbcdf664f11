using UnityEngine;

/// <summary>
/// Shared helpers for the scripts.
/// </summary>
public static class Utility
{
	/// <summary>
	/// Sets component to the T on gameObject; logs an error when there is none. Returns whether it
	/// was found.
	/// </summary>
	public static bool GetRequiredComponent<T>(GameObject gameObject, ref T component) where T : Component
	{
		component = gameObject.GetComponent<T>();
		if (component == null)
		{
			Debug.LogError("'" + gameObject.name + "' is missing the required component " + typeof(T).Name);
			return false;
		}
		return true;
	}

	/// <summary>
	/// As GetRequiredComponent, over gameObject and its children.
	/// </summary>
	public static bool GetRequiredComponentInChilden<T>(GameObject gameObject, ref T component) where T : Component
	{
		component = gameObject.GetComponentInChildren<T>();
		if (component == null)
		{
			Debug.LogError("'" + gameObject.name + "' and its children are missing the required component " + typeof(T).Name);
			return false;
		}
		return true;
	}
}
