using UnityEngine;

/// <summary>
/// Marks an enemy character; the room counts these and effects may exclude them.
/// </summary>
public class Enemy : MonoBehaviour
{
}
