/*
 * Sound-effect channel backed by a pool of sources. Play takes an idle source or creates one,
 * starts the clip on it and hands it back. A source that is still playing is tracked in the
 * playing set by a coroutine and returns to the idle set when it finishes or its clip is cleared.
 * Stop halts every tracked source at once and moves it to the idle set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

namespace Utility.Audio
{
	public class ChannelSFX : AudioChannel
	{
		public override AudioChannelID ID
		{
			get
			{
				return AudioChannelID.SFX;
			}
		}

		private HashSet<AudioSource> avaiable_table;
		private HashSet<AudioSource> playing_table;

		/// <summary>
		/// Both sets are rebuilt each time the asset is enabled, so the pools start empty.
		/// </summary>
		private void OnEnable()
		{
			avaiable_table = new HashSet<AudioSource>();
			playing_table = new HashSet<AudioSource>();
		}

		internal override void Play(IMixedAudioClip mixed_audio_clip)
		{
			// The pool assigns a null group; the clip's own Play sets its mixer group when it has
			// one.
			AudioSource audio_source = PopAudioSource(null);
			mixed_audio_clip.Play(audio_source);
			PushAudioSource(audio_source);
		}

		internal override void Stop()
		{
			var it = playing_table.GetEnumerator();

			while (it.MoveNext())
			{
				it.Current.Stop();
				// Clearing the clip also ends the tracking coroutine on its next frame; re-adding
				// the source to the idle HashSet there creates no duplicate.
				it.Current.clip = null;
				avaiable_table.Add(it.Current);
			}

			playing_table.Clear();
		}

		protected void PushAudioSource(AudioSource audio_source)
		{
			if (audio_source.isPlaying)
			{
				Utility.Audio.AudioManager.Instance.SceneRoot.StartCoroutine(PushAudioSourceRoutine(audio_source));
			}
			else
			{
				audio_source.clip = null;
				avaiable_table.Add(audio_source);
			}
		}

		protected AudioSource PopAudioSource(AudioMixerGroup audio_mixer_group)
		{
			// Takes whichever source the set enumerates first, since HashSet order is unspecified.
			var it = avaiable_table.GetEnumerator();

			if (it.MoveNext())
			{
				var value = it.Current;
				value.outputAudioMixerGroup = audio_mixer_group;

				avaiable_table.Remove(value);
				return value;
			}
			else
			{
				var value = Utility.Audio.AudioManager.Instance.CreateAudioSource();
				value.outputAudioMixerGroup = audio_mixer_group;
				return value;
			}
		}

		private IEnumerator PushAudioSourceRoutine(AudioSource audio_source)
		{
			if (audio_source.isPlaying)
			{
				playing_table.Add(audio_source);

				while (true)
				{
					// A destroyed source or a cleared clip, as Stop leaves it, ends the wait.
					if (audio_source == null || audio_source.clip == null) // the audio was destroyed
					{
						break;
					}

					// A clip whose data is still loading also counts as busy.
					if (audio_source.isPlaying || audio_source.clip.loadState == AudioDataLoadState.Loading)
					{
						yield return null;
					}
					else
					{
						break;
					}
				}
			}

			// A destroyed source is only removed from the playing set and is never pooled.
			if (audio_source == null)
			{
				playing_table.Remove(audio_source);
				yield break;
			}

			audio_source.clip = null;
			playing_table.Remove(audio_source);
			avaiable_table.Add(audio_source);
		}
	}
}
