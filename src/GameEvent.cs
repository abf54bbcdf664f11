using System;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Inspector event that passes on a game event's sender and arguments.
/// </summary>
[Serializable]
public class GameEvent : UnityEvent<GameObject, GameEventArgs>
{
}
