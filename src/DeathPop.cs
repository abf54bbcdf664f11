using UnityEngine;

/// <summary>
/// Marks a container whose hit flings objects out of the level.
/// </summary>
public class DeathPop : MonoBehaviour
{
}
