using UnityEngine;

/// <summary>
/// A base class for all messages sent with GameEvent.
/// </summary>
public class GameEventMessage
{
	/// <summary>
	/// None is the default for messages built with only a GameObject.
	/// </summary>
	public enum SenderComponentType
	{
		None = 0,
		Player,
		Enemy
	}

	public GameEventMessage(GameObject sender, SenderComponentType sender_type)
	{
		Sender = sender;
		SenderType = sender_type;
	}

	public GameEventMessage(GameObject sender) : this(sender, GameEventMessage.SenderComponentType.None)
	{}

	public GameObject Sender
	{
		get; 
		private set;
	}

	public SenderComponentType SenderType
	{
		get;
		private set;
	}

	/// <summary>
	/// Convenience method used to safely cast this message to a derived type.
	/// </summary>
	/// <param name="instance">The resulting casted instance, or null instance on failure.</param>
	/// <returns>True on cast success, false on failure.</returns>
	public bool As<T>(out T instance) where T : GameEventMessage
	{
		// Returns false, and a null instance, when this message is not a T.
		instance = this as T;
		return (instance != null);
	}
}
