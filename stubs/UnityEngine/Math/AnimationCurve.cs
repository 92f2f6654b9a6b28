// Engine stand-in: AnimationCurve of UnityEngine, plain and headless.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keys sorted by time; Evaluate interpolates with cubic Hermite segments from the keys'
    /// tangents (an infinite tangent holds the left key's value, a stepped segment). Outside the
    /// keys the first or last value holds (clamp).
    /// </summary>
    [Serializable]
    public class AnimationCurve : IEquatable<AnimationCurve>
    {
        [SerializeField]
        private Keyframe[] m_Keys;

        public AnimationCurve()
        {
            m_Keys = new Keyframe[0];
        }

        public AnimationCurve(params Keyframe[] keys)
        {
            SetKeys(keys);
        }

        /// <summary>A copy of the keys; assigning replaces them, sorted by time.</summary>
        public Keyframe[] keys
        {
            get { return (Keyframe[])Keys.Clone(); }
            set { SetKeys(value); }
        }

        public int length
        {
            get { return Keys.Length; }
        }

        public Keyframe this[int index]
        {
            get { return Keys[index]; }
        }

        private Keyframe[] Keys
        {
            get
            {
                if (m_Keys == null)
                {
                    m_Keys = new Keyframe[0];
                }
                return m_Keys;
            }
        }

        private void SetKeys(Keyframe[] keys)
        {
            List<Keyframe> list = new List<Keyframe>(keys ?? new Keyframe[0]);
            // Stable sort by time.
            List<Keyframe> sorted = new List<Keyframe>(list.Count);
            foreach (Keyframe k in list)
            {
                int i = sorted.Count;
                while (i > 0 && sorted[i - 1].time > k.time)
                {
                    i--;
                }
                sorted.Insert(i, k);
            }
            m_Keys = sorted.ToArray();
        }

        public int AddKey(float time, float value)
        {
            return AddKey(new Keyframe(time, value));
        }

        /// <summary>Returns the new key's index, or -1 when a key already sits at that time.</summary>
        public int AddKey(Keyframe key)
        {
            Keyframe[] current = Keys;
            for (int i = 0; i < current.Length; i++)
            {
                if (current[i].time == key.time)
                {
                    return -1;
                }
            }
            List<Keyframe> list = new List<Keyframe>(current);
            int index = 0;
            while (index < list.Count && list[index].time < key.time)
            {
                index++;
            }
            list.Insert(index, key);
            m_Keys = list.ToArray();
            return index;
        }

        public int MoveKey(int index, Keyframe key)
        {
            RemoveKey(index);
            return AddKey(key);
        }

        public void RemoveKey(int index)
        {
            List<Keyframe> list = new List<Keyframe>(Keys);
            list.RemoveAt(index);
            m_Keys = list.ToArray();
        }

        /// <summary>
        /// This stub has no preWrapMode or postWrapMode, so outside the keys it always holds the
        /// first or last value, while Unity can also loop or ping-pong the curve there.
        /// </summary>
        public float Evaluate(float time)
        {
            Keyframe[] k = Keys;
            if (k.Length == 0)
            {
                return 0f;
            }
            if (k.Length == 1 || time <= k[0].time)
            {
                return k[0].value;
            }
            if (time >= k[k.Length - 1].time)
            {
                return k[k.Length - 1].value;
            }
            int i = 0;
            while (i < k.Length - 2 && time >= k[i + 1].time)
            {
                i++;
            }
            Keyframe k0 = k[i];
            Keyframe k1 = k[i + 1];
            float dt = k1.time - k0.time;
            if (dt <= 0f)
            {
                return k1.value;
            }
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent))
            {
                return k0.value;
            }
            float t = (time - k0.time) / dt;
            float t2 = t * t;
            float t3 = t2 * t;
            float h00 = 2f * t3 - 3f * t2 + 1f;
            float h10 = t3 - 2f * t2 + t;
            float h01 = -2f * t3 + 3f * t2;
            float h11 = t3 - t2;
            // Keys carry no weights here, so each segment is a plain cubic Hermite built from the
            // two tangents; Unity can also evaluate weighted tangents.
            return h00 * k0.value + h10 * dt * k0.outTangent + h01 * k1.value + h11 * dt * k1.inTangent;
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd)
            {
                return new AnimationCurve(new Keyframe(timeStart, valueStart));
            }
            float tangent = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(
                new Keyframe(timeStart, valueStart, 0f, tangent),
                new Keyframe(timeEnd, valueEnd, tangent, 0f));
        }

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd)
            {
                return new AnimationCurve(new Keyframe(timeStart, valueStart));
            }
            return new AnimationCurve(
                new Keyframe(timeStart, valueStart, 0f, 0f),
                new Keyframe(timeEnd, valueEnd, 0f, 0f));
        }

        public static AnimationCurve Constant(float timeStart, float timeEnd, float value)
        {
            return Linear(timeStart, value, timeEnd, value);
        }

        public override bool Equals(object o)
        {
            return Equals(o as AnimationCurve);
        }

        public bool Equals(AnimationCurve other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            Keyframe[] a = Keys;
            Keyframe[] b = other.Keys;
            if (a.Length != b.Length)
            {
                return false;
            }
            for (int i = 0; i < a.Length; i++)
            {
                if (a[i].time != b[i].time || a[i].value != b[i].value
                    || a[i].inTangent != b[i].inTangent || a[i].outTangent != b[i].outTangent)
                {
                    return false;
                }
            }
            return true;
        }

        public override int GetHashCode()
        {
            int h = 17;
            foreach (Keyframe key in Keys)
            {
                h = h * 31 + key.time.GetHashCode();
                h = h * 31 + key.value.GetHashCode();
            }
            return h;
        }
    }
}
