using UnityEngine;

/// <summary>
/// The remote of detonator bombs (BOMB_DETONATOR), equipped in the special slot once for each
/// detonator bomb placed. Each use sends DETONATE, which fires the player's oldest detonator bomb;
/// a use with no bomb left just spends the remote.
/// </summary>
public class RemoteDetonator : SpecialItem
{
	public override bool Use(Player player)
	{
		LevelManager.Instance.OnPlayerEvent(PlayerEventType.DETONATE, player);

		return true;
	}
}
