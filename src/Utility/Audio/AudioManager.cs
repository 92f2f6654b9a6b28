/*
 * Persistent singleton that routes audio requests to channels and mixed-audio assets. Awake keeps
 * the first instance across scene loads and destroys later duplicates. Initialize binds every
 * audioTable entry to its channel, then a coroutine waits for session settings and applies the
 * stored linear volumes. Play requests wait in a coroutine until those volumes are set, then offer
 * the trigger to each asset in order until one accepts it. Channel lookups scan the list by ID,
 * and volume and parameter calls for an ID with no channel throw.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GALNOTIA.Session;

namespace Utility.Audio
{
	public class AudioManager : MonoBehaviour
	{
		[SerializeField]
		private List<AudioChannel>		audioChannelTable	= null;

		[SerializeField]
		private List<MixedAudioBase>	audioTable			= null;
		
		private bool itIsInitialized;

		public static AudioManager Instance	{ get; private set; }

		/// <summary>
		/// Static, so it reports whether any instance has run Initialize; it is set once and never
		/// cleared.
		/// </summary>
		public static bool ItIsInitialized	{ get; private set; }

		public bool VolumeIsInitialized	{ get; private set; }

		/// <summary>
		/// Playback and volume coroutines start on this object, so they run on the object kept
		/// across scene loads.
		/// </summary>
		internal MonoBehaviour SceneRoot	{ get; private set; }

		private void Awake()
		{
			if (Instance == null)
			{
				Instance = this;
				gameObject.name = "AudioManager";
				DontDestroyOnLoad(gameObject);

				Initialize();
			}
			else
			{
				Destroy(gameObject);
			}
		}

		public void Initialize()
		{
			SceneRoot = this;

			foreach (var audio_mixed in audioTable)
				audio_mixed.Initialize(audioChannelTable);

			ItIsInitialized = true;
			// Volume setup is deferred to a coroutine because the session settings may not be
			// loaded yet.
			StartCoroutine(InitializeVolume());
		}

		public void Play(AudioTrigger trigger)
		{
			// Same as the positional overload, at the world origin.
			Play(trigger, Vector3.zero);
		}

		public void Play(AudioTrigger trigger, Vector3 position)
		{
			// NONE is a no-op, so callers can pass an unset trigger.
			if (trigger == AudioTrigger.NONE)
				return;

			SceneRoot.StartCoroutine(PlayRoutine(trigger, position));
		}

		public void Stop(AudioChannelID channel_id)
		{
			// Before Initialize, stop requests are silently dropped.
			if (!ItIsInitialized)
				return;

			AudioChannel channel;
			if (TryGetAudioChannel(channel_id, out channel))
			{
				channel.Stop();
			}
			else
			{
				Debug.LogWarning("AudioChannel [ " + channel_id + " ] is not playing a music and it got told to stop");
			}
		}

		public float GetVolume(AudioChannelID channel_id)
		{
			AudioChannel audio_channel;
			if(TryGetAudioChannel(channel_id, out audio_channel))
				return audio_channel.GetVolume();

			throw new System.NotImplementedException();
		}

		public float GetVolumeLinear(AudioChannelID channel_id)
		{
			// Mixer decibels back to a 0..1 gain: -6 dB gives about 0.50, -80 dB gives 0.0001, and
			// anything above 0 dB clamps to 1.
			return Mathf.Max(0, Mathf.Min(1, Mathf.Pow(10f, GetVolume(channel_id) / 20f)));
		}

		public void SetVolume(AudioChannelID channel_id, float volume)
		{
			// Applied through a coroutine that waits for Initialize, so a volume can be requested
			// before the channels are bound.
			SceneRoot.StartCoroutine(SetVolumeRoutine(channel_id, volume));
		}

		public void SetVolumeLinear(AudioChannelID channel_id, float volume)
		{
			// Zero or negative gain goes to the -80 dB floor because Log10 of 0 is negative
			// infinity. 0.5 becomes about -6.02 dB; values above 1 give positive decibels.
			if (volume <= 0)
				SetVolume(channel_id, -80);
			else
				SetVolume(channel_id, Mathf.Max(-80, Mathf.Log10(volume) * 20));
		}

		public float GetFloat(AudioChannelID channel_id, string name)
		{
			AudioChannel sub_mixer;
			if (TryGetAudioChannel(channel_id, out sub_mixer))
			{
				return sub_mixer.GetFloat(name);
			}

			throw new System.NotImplementedException();
		}

		public void SetFloat(AudioChannelID channel_id, string name, float value)
		{
			AudioChannel sub_mixer;
			if (TryGetAudioChannel(channel_id, out sub_mixer))
			{
				sub_mixer.SetFloat(name, value);
				return;
			}

			throw new System.NotImplementedException();
		}

		internal AudioSource CreateAudioSource()
		{
			// Each source gets its own GameObject parented under the manager, so it persists
			// across scenes with it.
			AudioSource new_audio_source = new GameObject().AddComponent<AudioSource>();
			new_audio_source.transform.SetParent(SceneRoot.transform);

			return new_audio_source;
		}

		private IEnumerator InitializeVolume()
		{
			// Polls once per frame until the session settings report they are loaded.
			while (!GALNOTIA.Session.Settings.IsInitialized)
				yield return null;

			SetVolumeLinear(AudioChannelID.Music, GALNOTIA.Session.Settings.MusicVolume);
			SetVolumeLinear(AudioChannelID.Ambience, GALNOTIA.Session.Settings.AmbienceVolume);
			SetVolumeLinear(AudioChannelID.SFX, GALNOTIA.Session.Settings.SfxVolume);

			// One more frame passes before VolumeIsInitialized releases waiting play requests.
			yield return null;
			VolumeIsInitialized = true;
		}
		
		private bool ContainsAudioChannel(AudioChannelID channel_id)
		{
			foreach (var channel in audioChannelTable)
			{
				if (channel.ID == channel_id)
					return true;
			}

			return false;
		}

		private bool TryGetAudioChannel(AudioChannelID channel_id, out AudioChannel result)
		{
			// The first channel with a matching ID wins, so a duplicate ID later in the list is
			// never reached.
			foreach (var channel in audioChannelTable)
			{
				if (channel.ID == channel_id)
				{
					result = channel;
					return true;
				}
			}

			result = null;
			return false;
		}

		private IEnumerator PlayRoutine(AudioTrigger trigger, Vector3 position)
		{
			while (!VolumeIsInitialized)
				yield return null;

			// Order in audioTable matters: the first asset whose Play returns true ends the
			// search, even if that asset chose not to play.
			foreach (var best_fit in audioTable)
			{
				if (best_fit.Play(trigger))
					break;
			}
		}
	
		private IEnumerator SetVolumeRoutine(AudioChannelID channel_id, float volume)
		{
			while (!ItIsInitialized)
				yield return null;
		
			AudioChannel audio_channel;
			if (TryGetAudioChannel(channel_id, out audio_channel))
			{
				audio_channel.SetVolume(volume);
				
			}
			else
			{
				throw new System.NotImplementedException();
			}
		}
	}
}
