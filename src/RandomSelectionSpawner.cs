/*
 * Adds nothing to TransitionSpawner and behaves exactly as it does.
 */
using UnityEngine;

public class RandomSelectionSpawner : TransitionSpawner
{
}
