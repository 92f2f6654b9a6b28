/*
 * Base asset for playable sounds, holding the mixer group, attenuation, loop flag and a serialized
 * channel ID. Initialize binds the asset to the first channel in the given list whose ID matches
 * and reports whether it found one. Subclasses decide in Play whether a trigger is theirs and
 * route playback through that channel.
 */
using System.Collections.Generic;
using UnityEngine;
using Utility.Serialization;
using UnityEngine.Audio;

namespace Utility.Audio
{
	/// <summary>
	/// ScriptableObject class to be used by the AudioManager. Holds the essentials data to be used to play any sound fx.
	/// </summary>
	public abstract class MixedAudioBase : ScriptableObject
	{
		[SerializeField]
		private AudioMixerGroup audioMixerGroup			= null;

		/// <summary>
		/// Decibels relative to -3 dB (see GetAttenuatedVolume); the range gives gains from about
		/// 0.045 at -24 to 1 at 3.
		/// </summary>
		[SerializeField]
		[Range(-24, 3)]
		protected int	attenuation = 0;
		
		[SerializeField]
		private bool	loop = false;
		
		public bool ItLoops
		{
			get { return loop; }
		}

		protected AudioChannel AudioChannel	{ get; private set; }
		
		protected AudioMixerGroup AudioMixerGroup
		{
			get { return audioMixerGroup; }
		}

		public virtual bool	Initialize(List<AudioChannel> audio_channel_table)
		{
			foreach (var channel in audio_channel_table)
			{
				if (channel.ID == this.channel)
				{
					AudioChannel = channel;
					return true;
				}
			}

			return false;
		}

		public void ApplyAttenuation (AudioSource audio_source) 
		{
			audio_source.volume = AudioHelper.GetAttenuatedVolume (attenuation);
		}
		
		public abstract bool Play(AudioTrigger trigger);
		public abstract void CheckDuplicateAudioClips(List<AudioClip> audio_clip_table, List<AudioClip> duplicate_audio_clip_table);

		[SerializeField]
		private bool preload	= true;

		[SerializeField]
		private StringSerializedAudioChannelID channel;

	}
}
