namespace Utility.Audio
{
	/// <summary>
	/// Identifies an AudioChannel: the master channel and the music, ambience and sound effect channels under it.
	/// </summary>
	public enum AudioChannelID
	{
		Master,
		Music,
		Ambience,
		SFX
	}
}
