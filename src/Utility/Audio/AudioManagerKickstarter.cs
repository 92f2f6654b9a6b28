using UnityEngine;

namespace Utility.Audio
{
	/// <summary>
	/// Is the class used by every level to start being initialised.
	/// </summary>
	public class AudioManagerKickstarter : MonoBehaviour
	{
		public AudioChannel[]		audioChannelTable;
		public MixedAudioBase[]		audioTable;

		public AudioTrigger playOnStart = AudioTrigger.MUSIC_MENU;

		public void Start()
		{
			// Needs an AudioManager already awake, either in this scene or carried over; otherwise
			// Instance is null.
			AudioManager.Instance.Play(playOnStart);
		}
	}
}
