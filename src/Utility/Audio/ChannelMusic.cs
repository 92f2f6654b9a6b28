/*
 * Music playback on two lazily created sources that swap roles after each cross-fade. Play cancels
 * any running fade or stop and asks the clip for a cross-fade routine. OnCrossFadeCompleted makes
 * the faded-in source active and halts the other one. Stop fades the active source out over half a
 * second, but only once no play routine is pending.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;

namespace Utility.Audio
{
	public class ChannelMusic : AudioChannel
	{
		public override AudioChannelID ID
		{
			get
			{
				return AudioChannelID.Music;
			}
		}

		private AudioSource			activeSource;
		private AudioSource			passiveSource;
		private IEnumerator	playRoutine;
		private IEnumerator	stopRoutine;

		internal override void Play(IMixedAudioClip mixed_audio_clip)
		{
			// Both sources are created together on the first play, so a non-null activeSource
			// implies a passiveSource.
			if (activeSource == null)
			{
				activeSource = Utility.Audio.AudioManager.Instance.CreateAudioSource();
				passiveSource = Utility.Audio.AudioManager.Instance.CreateAudioSource();
			}

			// A cancelled fade never reaches its callback, so the source roles stay as they were.
			if (playRoutine != null)
				Utility.Audio.AudioManager.Instance.SceneRoot.StopCoroutine(playRoutine);

			if (stopRoutine != null)
			{
				Utility.Audio.AudioManager.Instance.SceneRoot.StopCoroutine(stopRoutine);
				stopRoutine = null;
			}

			// Null means no fade is needed: the clip either started on an idle active source or is
			// already playing at its volume. playRoutine then stays null, which releases any
			// waiting StopRoutine.
			playRoutine = mixed_audio_clip.CrossFadePlay(activeSource, passiveSource, OnCrossFadeCompleted);
			if (playRoutine != null)
				Utility.Audio.AudioManager.Instance.SceneRoot.StartCoroutine(playRoutine);
		}

		internal override void Stop()
		{
			if (activeSource != null) // it's never been played if the source is null
			{
				// A silent source only has its clip cleared and is not faded.
				if (activeSource.isPlaying)
				{
					stopRoutine = StopRoutine();
					Utility.Audio.AudioManager.Instance.SceneRoot.StartCoroutine(stopRoutine);
				}
				else
					activeSource.clip = null;
			}
		}

		private IEnumerator StopRoutine()
		{
			// you can't stop a currently starting music
			while (playRoutine != null)
			{
				yield return null;
			}

			yield return Fade(activeSource, 0f, 0.5f);
			activeSource.Stop();
			activeSource.clip = null;
		}

		private void OnCrossFadeCompleted(AudioSource active_source)
		{
			// When the callback names the current active source, only the pending marker is
			// cleared.
			if (active_source == activeSource) { playRoutine = null; return; } // Do nothing

			if (active_source == passiveSource) // Then we were cross-fadeing
			{
				// The roles swap: the old active source becomes passive and is halted after fading
				// to zero.
				passiveSource = activeSource;
				passiveSource.Stop();
			}

			activeSource = active_source;
			playRoutine = null;
		}

		private IEnumerator Fade(AudioSource target, float to, float duration)
		{
			float time = 0;
			float from = target.volume;

			while (time < duration)
			{
				yield return null;
				// Uses scaled time, unlike CrossFade, so this fade slows or freezes with the time
				// scale.
				time += Time.deltaTime;
				target.volume = Mathf.Lerp(from, to, time / duration);
			}

			target.volume = to;
		}
	}
}
