using UnityEngine;

/// <summary>
/// A message containing relevant information about the originating player.
/// </summary>
public class PlayerEventMessage : GameEventMessage
{
	public PlayerEventMessage(Player sender, TileBehaviour murderer)
		:base(sender.gameObject)
	{
		// Hides the base Sender. The base property still holds the player's GameObject.
		Sender = sender;
		Murderer = murderer;
	}

	public Player Sender
	{
		get;
		private set;
	}

	public TileBehaviour Murderer
	{
		get;
		private set;
	}
}
