using UnityEngine;

/// <summary>
/// Base of RandomSelectionSpawner; a plain component with nothing of its own.
/// </summary>
public class TransitionSpawner : MonoBehaviour
{
}
