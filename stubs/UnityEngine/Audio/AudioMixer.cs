// Engine stand-in: AudioMixer of UnityEngine.Audio, plain and headless: holds values and raises events, plays nothing.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public enum AudioMixerUpdateMode
    {
        Normal = 0,
        UnscaledTime = 1
    }

    /// <summary>
    /// Holds the mixer's parameters. With no mixer asset to say which parameters are exposed,
    /// every name counts as exposed and starts at 0 (0 dB for a volume). ClearFloat returns a
    /// parameter to that start value.
    /// </summary>
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> m_Parameters = new Dictionary<string, float>();

        [SerializeField]
        private AudioMixerGroup m_OutputAudioMixerGroup;

        [SerializeField]
        private AudioMixerUpdateMode m_UpdateMode = AudioMixerUpdateMode.Normal;

        [SerializeField]
        private List<AudioMixerGroup> m_Groups = new List<AudioMixerGroup>();

        [SerializeField]
        private List<AudioMixerSnapshot> m_Snapshots = new List<AudioMixerSnapshot>();

        private AudioMixerSnapshot m_CurrentSnapshot;

        internal AudioMixer()
        {
        }

        public AudioMixerGroup outputAudioMixerGroup
        {
            get { return m_OutputAudioMixerGroup; }
            set { m_OutputAudioMixerGroup = value; }
        }

        public AudioMixerUpdateMode updateMode
        {
            get { return m_UpdateMode; }
            set { m_UpdateMode = value; }
        }

        public bool SetFloat(string name, float value)
        {
            if (name == null)
            {
                return false;
            }
            m_Parameters[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            if (name == null)
            {
                value = 0f;
                return false;
            }
            if (!m_Parameters.TryGetValue(name, out value))
            {
                value = 0f;
            }
            return true;
        }

        public bool ClearFloat(string name)
        {
            if (name == null)
            {
                return false;
            }
            m_Parameters.Remove(name);
            return true;
        }

        public AudioMixerSnapshot FindSnapshot(string name)
        {
            foreach (AudioMixerSnapshot snapshot in m_Snapshots)
            {
                if (snapshot != null && snapshot.name == name)
                {
                    return snapshot;
                }
            }
            return null;
        }

        /// <summary>
        /// The groups whose path (their names from the master group down, joined by '/')
        /// contains the sub path, as in Unity.
        /// </summary>
        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            List<AudioMixerGroup> result = new List<AudioMixerGroup>();
            foreach (AudioMixerGroup group in m_Groups)
            {
                if (group != null && (string.IsNullOrEmpty(subPath) || group.name.Contains(subPath)))
                {
                    result.Add(group);
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Makes the snapshot with the highest weight the current one; nothing is mixed.
        /// </summary>
        public void TransitionToSnapshots(AudioMixerSnapshot[] snapshots, float[] weights, float timeToReach)
        {
            if (snapshots == null || snapshots.Length == 0)
            {
                return;
            }
            int best = 0;
            for (int i = 1; i < snapshots.Length; i++)
            {
                if (weights != null && i < weights.Length && weights[i] > weights[best])
                {
                    best = i;
                }
            }
            m_CurrentSnapshot = snapshots[best];
        }

        internal void SetCurrentSnapshot(AudioMixerSnapshot snapshot)
        {
            m_CurrentSnapshot = snapshot;
            if (snapshot != null && !m_Snapshots.Contains(snapshot))
            {
                m_Snapshots.Add(snapshot);
            }
        }

        internal AudioMixerSnapshot currentSnapshot
        {
            get { return m_CurrentSnapshot; }
        }

        internal void AddGroup(AudioMixerGroup group)
        {
            if (group != null && !m_Groups.Contains(group))
            {
                m_Groups.Add(group);
            }
        }
    }
}
