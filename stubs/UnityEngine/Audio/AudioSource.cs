// Engine stand-in: AudioSource of UnityEngine (audio), plain and headless: holds values and raises events, plays nothing.
using UnityEngine.Audio;

namespace UnityEngine
{
    /// <summary>
    /// Plays a clip in silence: isPlaying stays true for the clip's length (divided by the
    /// pitch), counted in unscaled frame time, or until Stop; a looping source plays on. As in
    /// Unity, playOnAwake starts the clip when the source is enabled, and disabling stops it.
    /// </summary>
    public sealed class AudioSource : Behaviour
    {
        [SerializeField]
        private AudioClip m_Clip;

        [SerializeField]
        private AudioMixerGroup m_OutputAudioMixerGroup;

        [SerializeField]
        private bool m_PlayOnAwake = true;

        [SerializeField]
        private bool m_Loop;

        [SerializeField]
        private bool m_Mute;

        [SerializeField]
        private float m_Volume = 1f;

        [SerializeField]
        private float m_Pitch = 1f;

        [SerializeField]
        private int m_Priority = 128;

        [SerializeField]
        private float m_PanStereo;

        [SerializeField]
        private float m_SpatialBlend;

        [SerializeField]
        private bool m_IgnoreListenerPause;

        [SerializeField]
        private bool m_IgnoreListenerVolume;

        [SerializeField]
        private bool m_BypassEffects;

        [SerializeField]
        private float m_MinDistance = 1f;

        [SerializeField]
        private float m_MaxDistance = 500f;

        private bool m_Playing;
        private bool m_Paused;
        private float m_Time;
        private float m_Delay;
        private float m_LastTime;

        public AudioClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; }
        }

        public AudioMixerGroup outputAudioMixerGroup
        {
            get { return m_OutputAudioMixerGroup; }
            set { m_OutputAudioMixerGroup = value; }
        }

        public bool playOnAwake
        {
            get { return m_PlayOnAwake; }
            set { m_PlayOnAwake = value; }
        }

        public bool loop
        {
            get { return m_Loop; }
            set { m_Loop = value; }
        }

        public bool mute
        {
            get { return m_Mute; }
            set { m_Mute = value; }
        }

        /// <summary>
        /// Clamped to 0..1, as in Unity.
        /// </summary>
        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = Mathf.Clamp01(value); }
        }

        public float pitch
        {
            get { return m_Pitch; }
            set { m_Pitch = Mathf.Clamp(value, -3f, 3f); }
        }

        public int priority
        {
            get { return m_Priority; }
            set { m_Priority = value < 0 ? 0 : (value > 256 ? 256 : value); }
        }

        public float panStereo
        {
            get { return m_PanStereo; }
            set { m_PanStereo = Mathf.Clamp(value, -1f, 1f); }
        }

        public float spatialBlend
        {
            get { return m_SpatialBlend; }
            set { m_SpatialBlend = Mathf.Clamp01(value); }
        }

        public bool ignoreListenerPause
        {
            get { return m_IgnoreListenerPause; }
            set { m_IgnoreListenerPause = value; }
        }

        public bool ignoreListenerVolume
        {
            get { return m_IgnoreListenerVolume; }
            set { m_IgnoreListenerVolume = value; }
        }

        public bool bypassEffects
        {
            get { return m_BypassEffects; }
            set { m_BypassEffects = value; }
        }

        public float minDistance
        {
            get { return m_MinDistance; }
            set { m_MinDistance = value; }
        }

        public float maxDistance
        {
            get { return m_MaxDistance; }
            set { m_MaxDistance = value; }
        }

        /// <summary>
        /// True from Play until the clip has run its length or the source is stopped; false
        /// while paused, as in Unity.
        /// </summary>
        public bool isPlaying
        {
            get
            {
                Advance();
                return m_Playing && !m_Paused;
            }
        }

        /// <summary>
        /// The playback position in seconds.
        /// </summary>
        public float time
        {
            get
            {
                Advance();
                return m_Time;
            }
            set { m_Time = Mathf.Max(0f, value); }
        }

        public int timeSamples
        {
            get { return m_Clip == null ? 0 : (int)(time * m_Clip.frequency); }
            set { time = m_Clip == null || m_Clip.frequency == 0 ? 0f : (float)value / m_Clip.frequency; }
        }

        public void Play()
        {
            PlayDelayed(0f);
        }

        public void Play(ulong delay)
        {
            PlayDelayed(delay / 44100f);
        }

        public void PlayDelayed(float delay)
        {
            if (m_Clip == null || !isActiveAndEnabled)
            {
                return;
            }
            m_Playing = true;
            m_Paused = false;
            m_Time = 0f;
            m_Delay = Mathf.Max(0f, delay);
            m_LastTime = Time.unscaledTime;
        }

        public void PlayScheduled(double time)
        {
            PlayDelayed(0f);
        }

        /// <summary>
        /// A one-shot sound does not change isPlaying or the clip, as in Unity.
        /// </summary>
        public void PlayOneShot(AudioClip clip)
        {
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
        }

        public void Stop()
        {
            m_Playing = false;
            m_Paused = false;
            m_Time = 0f;
            m_Delay = 0f;
        }

        public void Pause()
        {
            Advance();
            if (m_Playing)
            {
                m_Paused = true;
            }
        }

        public void UnPause()
        {
            Advance();
            m_Paused = false;
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
        }

        /// <summary>
        /// Unity's enable message: a playOnAwake source with a clip starts playing.
        /// </summary>
        private void OnEnable()
        {
            if (m_PlayOnAwake && m_Clip != null)
            {
                Play();
            }
        }

        private void OnDisable()
        {
            Stop();
        }

        /// <summary>
        /// Moves playback on by the unscaled time passed since it was last moved on, and ends a
        /// clip that has run its length. A source that is no longer active and enabled has
        /// stopped, as in Unity.
        /// </summary>
        private void Advance()
        {
            float now = Time.unscaledTime;
            float elapsed = Mathf.Max(0f, now - m_LastTime) * Mathf.Abs(m_Pitch);
            m_LastTime = now;
            if (!m_Playing)
            {
                return;
            }
            if (!isActiveAndEnabled)
            {
                Stop();
                return;
            }
            if (m_Paused)
            {
                return;
            }
            if (m_Delay > 0f)
            {
                float used = Mathf.Min(m_Delay, elapsed);
                m_Delay -= used;
                elapsed -= used;
            }
            m_Time += elapsed;
            float length = m_Clip == null ? 0f : m_Clip.length;
            if (m_Time >= length)
            {
                if (m_Loop && length > 0f)
                {
                    m_Time %= length;
                }
                else
                {
                    Stop();
                }
            }
        }
    }
}
