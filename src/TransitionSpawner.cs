using UnityEngine;

/// <summary>
/// Base of the spawners used between scenes; it adds nothing of its own.
/// </summary>
public class TransitionSpawner : MonoBehaviour
{
}
