// Engine stand-in: AudioMixerGroup of UnityEngine.Audio, plain and headless: holds values and raises events, plays nothing.
namespace UnityEngine.Audio
{
    /// <summary>
    /// A group of a mixer, the output an AudioSource is routed to.
    /// </summary>
    public class AudioMixerGroup : Object
    {
        [SerializeField]
        private AudioMixer m_AudioMixer = null;

        internal AudioMixerGroup()
        {
        }

        public AudioMixer audioMixer
        {
            get { return m_AudioMixer; }
        }
    }
}
