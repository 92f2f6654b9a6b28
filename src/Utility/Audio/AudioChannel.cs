using UnityEngine.Audio;
using UnityEngine;

namespace Utility.Audio
{
	/// <summary>
	/// Abstract implementation of an AudioChannel.
	/// AudioChannels are scriptable objects that are used o configure how each audio channel behaves in the audio system.
	/// The original idea was to have AudioMixer that allowed for multiple cross fading to play, but from the audio designer angle
	/// it wouldn't be as flexible as having the audio channels encoded and easily usable from within the code that has access to the AudioManager.
	/// </summary>
	public abstract class AudioChannel : ScriptableObject
	{
		[SerializeField]
		private AudioMixerGroup	masterAudioMixerGroup = null;

		public string	volumeParameterName;

		// for mute
		private float	volume;
		private bool	isMuted;
		
		public AudioMixerGroup MasterAudioMixerGroup
		{
			get { return masterAudioMixerGroup; }
		}

		public abstract AudioChannelID ID { get; }

		/// <summary>
		/// The read uses a local value, leaving the level that Mute saves and UnMute restores untouched.
		/// </summary>
		internal float GetVolume()
		{
			float current;
			if (masterAudioMixerGroup.audioMixer.GetFloat(volumeParameterName, out current))
			{
				return current;
			}
			// Thrown when the mixer does not expose a parameter with this name.
			throw new System.Exception("Parameter " + volumeParameterName + " is not exposed on audio mixer '" + masterAudioMixerGroup.name + "'");
		}

		internal void SetVolume(float volume)
		{
			if (!masterAudioMixerGroup.audioMixer.SetFloat(volumeParameterName, volume))
			{
				throw new System.Exception("Parameter " + volumeParameterName + " is not exposed on audio mixer '" + masterAudioMixerGroup.name + "'");
			}
		}

		internal void Mute()
		{
			// A repeated Mute is ignored, so the saved level is not overwritten with -80.
			if (!isMuted)
			{
				volume = GetVolume();
				SetVolume(-80);
				isMuted = true;
			}
		}

		internal void UnMute()
		{
			if (isMuted)
			{
				SetVolume(volume);
				isMuted = false;
			}
		}

		internal void SetFloat(string name, float value)
		{
			// Names are prefixed with the channel ID. On the Music channel, "Pitch" maps to the
			// exposed parameter "Music_Pitch".
			if (!masterAudioMixerGroup.audioMixer.SetFloat(ID.ToString() + "_" + name, value))
				throw new System.NotImplementedException();
		}

		internal float GetFloat(string name)
		{
			float value;
			if (masterAudioMixerGroup.audioMixer.GetFloat(ID.ToString() + "_" + name, out value))
			{
				return value;
			}

			throw new System.NotImplementedException();
		}
		
		internal abstract void Play(IMixedAudioClip mixed_audio_clip);
		internal abstract void Stop();

		/// <summary>
		/// A null group falls back to the channel's master group.
		/// </summary>
		protected AudioMixerGroup GetAudioMixerGroup(AudioMixerGroup audio_mixer_group)
		{
			if (audio_mixer_group == null)
				return MasterAudioMixerGroup;
			else
				return audio_mixer_group;
		}
	}
}
