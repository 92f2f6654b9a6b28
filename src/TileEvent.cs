using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A unity event triggered by any tile behaviour in order to notify other instances.
/// Ex: shot tile, revealed tile, opened chest, enemies and boss status, breakable, pause...
/// </summary>
public class TileEvent : UnityEvent<TileEventType, TileBehaviour>
{
	
}
