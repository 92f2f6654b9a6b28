/*
 * Single-clip sound asset. Play(trigger) claims a matching trigger and hands the asset to its
 * channel, unless the previous play was within minimumPlayInterval in real time. The channel then
 * calls back into Play(AudioSource) or CrossFadePlay to configure a source.
 * CheckDuplicateAudioClips collects clips across assets to report reuse.
 */
using UnityEngine;
using System.Collections;
using Utility.Serialization;
using UnityEngine.Audio;
using UnityEngine.Events;
using System.Collections.Generic;

namespace Utility.Audio
{
	/// <summary>
	/// A MixeAudioClips is the ScriptableObject implementation of a single sound fx.
	/// </summary>
	public class MixedAudioClip : MixedAudioBaseSingleTrigger, IMixedAudioClip
	{
		[SerializeField]
		private AudioClip audioClip	= null;
		
		[System.NonSerialized()]
		private float	lastPlayTime;
		
		[SerializeField]
		private float minimumPlayInterval	= 0.125f;
		
		[SerializeField]
		private float crossFadeDuration = 0.5f;
		
		public override bool Play(AudioTrigger trigger)
		{
			if (trigger == this.Trigger)
			{
				float delta = Time.realtimeSinceStartup - lastPlayTime;
				// With a 0.125 s interval, a repeat 0.1 s later is skipped but still returns true,
				// so no other asset takes the trigger.
				if (minimumPlayInterval < delta)
				{
					AudioChannel.Play(this);
					lastPlayTime = Time.realtimeSinceStartup;
				}

				return true;
			}

			return false;
		}

		public void Play(AudioSource audio_source)
		{
			audio_source.clip = audioClip;

			if (AudioMixerGroup != null)
			{
				audio_source.outputAudioMixerGroup = AudioMixerGroup;
			}

			ApplyAttenuation (audio_source);

			audio_source.loop = ItLoops;
			audio_source.Play();
		}

		public IEnumerator CrossFadePlay(AudioSource from_source, AudioSource to_source, UnityAction<AudioSource> completed_callback)
		{
			if (from_source.isPlaying)
			{
				// A playing source is faded only if it holds a different clip or a different
				// volume; the same clip at its attenuated volume returns null and keeps playing.
				if (from_source.clip != audioClip || from_source.volume != AudioHelper.GetAttenuatedVolume(attenuation))
				{
					this.Play(to_source);

					// The target volume is read after Play has applied the attenuation.
					return AudioHelper.CrossFade(from_source, to_source, to_source.volume, crossFadeDuration, completed_callback);
				}
			}
			else
			{
				// An idle active source starts directly with no fade, and returning null tells the
				// channel to skip the coroutine.
				this.Play(from_source);
			}

			return null;
		}

		public override void CheckDuplicateAudioClips(List<AudioClip> audio_clip_table, List<AudioClip> duplicate_audio_clip_table)
		{
			if (audioClip == null) return;

			// The first asset to use a clip registers it, and each later one logs it and adds it
			// to the duplicates, so a clip used three times appears twice there.
			if (audio_clip_table.Contains(audioClip))
			{
				Debug.Log("Duplicate AudioClip '" + audioClip.name + "' found in: " + name);
				duplicate_audio_clip_table.Add(audioClip);
			}
			else
			{
				audio_clip_table.Add(audioClip);
			}
		}
	}
}
