// Stand-in for Unity's AnimationCurve and Keyframe: keys with tangents, evaluated by Hermite interpolation as Unity does.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    [Serializable]
    public class AnimationCurve
    {
        private List<Keyframe> m_keys = new List<Keyframe>();

        public AnimationCurve(params Keyframe[] keys)
        {
            if (keys != null)
            {
                foreach (Keyframe key in keys)
                {
                    AddKey(key);
                }
            }
        }

        /// <summary>
        /// Read-only here, while Unity's keys also has a setter that replaces every key; each get
        /// gives a new array, as in Unity.
        /// </summary>
        public Keyframe[] keys { get { return m_keys.ToArray(); } }

        // Unity refuses a second key at the same time and returns -1.
        public int AddKey(Keyframe key)
        {
            int index = 0;
            while (index < m_keys.Count && m_keys[index].time < key.time)
            {
                index++;
            }
            if (index < m_keys.Count && m_keys[index].time == key.time)
            {
                return -1;
            }
            m_keys.Insert(index, key);
            return index;
        }

        public void RemoveKey(int index) { m_keys.RemoveAt(index); }

        // Before the first key and after the last the curve holds the end value (Unity's default ClampForever).
        public float Evaluate(float time)
        {
            int count = m_keys.Count;
            if (count == 0)
            {
                return 0f;
            }
            if (time <= m_keys[0].time)
            {
                return m_keys[0].value;
            }
            if (time >= m_keys[count - 1].time)
            {
                return m_keys[count - 1].value;
            }
            int i = 1;
            while (m_keys[i].time < time)
            {
                i++;
            }
            Keyframe k0 = m_keys[i - 1];
            Keyframe k1 = m_keys[i];
            float dt = k1.time - k0.time;
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent))
            {
                return k0.value;
            }
            float t = (time - k0.time) / dt;
            float t2 = t * t;
            float t3 = t2 * t;
            return (2f * t3 - 3f * t2 + 1f) * k0.value + (t3 - 2f * t2 + t) * k0.outTangent * dt
                + (-2f * t3 + 3f * t2) * k1.value + (t3 - t2) * k1.inTangent * dt;
        }
    }
}
