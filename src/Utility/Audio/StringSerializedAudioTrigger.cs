namespace Utility.Audio
{
	/// <summary>
	/// Helper class to allow Unity to Recognise StringSerializedAudioTrigger as a valid data type that can be
	/// serialized. If it isn't serializable, the Unity Inspector will not draw it into the Inspector Window.
	/// </summary>
	[System.Serializable]
	public class StringSerializedAudioTrigger : Utility.Serialization.StringSerializedEnum<Utility.Audio.AudioTrigger>
	{
	}
}
