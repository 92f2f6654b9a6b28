// Engine stand-in: AudioClip of UnityEngine (audio), plain and headless: holds values and raises events, plays nothing.
namespace UnityEngine
{
    /// <summary>
    /// A sound's length and format, without samples. The data counts as loaded at once.
    /// </summary>
    public sealed class AudioClip : Object
    {
        [SerializeField]
        private int m_Samples;

        [SerializeField]
        private int m_Channels = 1;

        [SerializeField]
        private int m_Frequency = 44100;

        [SerializeField]
        private AudioDataLoadState m_LoadState = AudioDataLoadState.Loaded;

        [SerializeField]
        private bool m_PreloadAudioData = true;

        [SerializeField]
        private bool m_LoadInBackground = false;

        [SerializeField]
        private AudioClipLoadType m_LoadType = AudioClipLoadType.DecompressOnLoad;

        private AudioClip()
        {
        }

        /// <summary>
        /// Length in seconds: samples over frequency.
        /// </summary>
        public float length
        {
            get { return m_Frequency > 0 ? (float)m_Samples / m_Frequency : 0f; }
        }

        public int samples
        {
            get { return m_Samples; }
        }

        public int channels
        {
            get { return m_Channels; }
        }

        public int frequency
        {
            get { return m_Frequency; }
        }

        public AudioDataLoadState loadState
        {
            get { return m_LoadState; }
        }

        public bool preloadAudioData
        {
            get { return m_PreloadAudioData; }
        }

        public bool loadInBackground
        {
            get { return m_LoadInBackground; }
        }

        public AudioClipLoadType loadType
        {
            get { return m_LoadType; }
        }

        public bool LoadAudioData()
        {
            m_LoadState = AudioDataLoadState.Loaded;
            return true;
        }

        public bool UnloadAudioData()
        {
            m_LoadState = AudioDataLoadState.Unloaded;
            return true;
        }

        /// <summary>
        /// This stub has no samples, so it fills data with zeros and returns true, unlike Unity,
        /// which copies the clip's samples into data starting at offsetSamples.
        /// </summary>
        public bool GetData(float[] data, int offsetSamples)
        {
            if (data != null)
            {
                System.Array.Clear(data, 0, data.Length);
            }
            return true;
        }

        /// <summary>
        /// This stub ignores data and offsetSamples and returns true, unlike Unity, which writes
        /// the samples into the clip.
        /// </summary>
        public bool SetData(float[] data, int offsetSamples)
        {
            return true;
        }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.m_Samples = lengthSamples;
            clip.m_Channels = channels;
            clip.m_Frequency = frequency;
            clip.m_LoadType = stream ? AudioClipLoadType.Streaming : AudioClipLoadType.DecompressOnLoad;
            return clip;
        }
    }
}
