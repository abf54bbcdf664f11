using System.Collections.Generic;

/// <summary>
/// Named values sent along with a game event, e.g. "damage" or "source".
/// </summary>
public class GameEventArgs : Dictionary<string, object>
{
}
