// Engine stand-in: AudioMixerSnapshot of UnityEngine.Audio, plain and headless: holds values and raises events, plays nothing.
namespace UnityEngine.Audio
{
    /// <summary>
    /// A saved state of a mixer; TransitionTo makes it the mixer's current snapshot.
    /// </summary>
    public class AudioMixerSnapshot : Object
    {
        [SerializeField]
        private AudioMixer m_AudioMixer = null;

        internal AudioMixerSnapshot()
        {
        }

        public AudioMixer audioMixer
        {
            get { return m_AudioMixer; }
        }

        public void TransitionTo(float timeToReach)
        {
            if (m_AudioMixer != null)
            {
                m_AudioMixer.SetCurrentSnapshot(this);
            }
        }
    }
}
