// Working replacement for Unity's AnimationCurve and Keyframe: Hermite interpolation between keys, with wrap modes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode
    {
        Once = 1,
        Loop = 2,
        PingPong = 4,
        Default = 0,
        ClampForever = 8,
        Clamp = 1
    }

    public enum WeightedMode
    {
        None = 0,
        In = 1,
        Out = 2,
        Both = 3
    }

    [Serializable]
    public struct Keyframe
    {
        [SerializeField] private float m_Time;
        [SerializeField] private float m_Value;
        [SerializeField] private float m_InTangent;
        [SerializeField] private float m_OutTangent;
        [SerializeField] private float m_InWeight;
        [SerializeField] private float m_OutWeight;
        [SerializeField] private WeightedMode m_WeightedMode;

        public Keyframe(float time, float value)
            : this(time, value, 0f, 0f)
        {
        }

        public Keyframe(float time, float value, float inTangent, float outTangent)
            : this(time, value, inTangent, outTangent, 1f / 3f, 1f / 3f)
        {
        }

        public Keyframe(float time, float value, float inTangent, float outTangent, float inWeight, float outWeight)
        {
            m_Time = time;
            m_Value = value;
            m_InTangent = inTangent;
            m_OutTangent = outTangent;
            m_InWeight = inWeight;
            m_OutWeight = outWeight;
            m_WeightedMode = WeightedMode.None;
        }

        public float time { get => m_Time; set => m_Time = value; }
        public float value { get => m_Value; set => m_Value = value; }
        public float inTangent { get => m_InTangent; set => m_InTangent = value; }
        public float outTangent { get => m_OutTangent; set => m_OutTangent = value; }
        public float inWeight { get => m_InWeight; set => m_InWeight = value; }
        public float outWeight { get => m_OutWeight; set => m_OutWeight = value; }
        public WeightedMode weightedMode { get => m_WeightedMode; set => m_WeightedMode = value; }
    }

    [Serializable]
    public class AnimationCurve : IEquatable<AnimationCurve>
    {
        private readonly List<Keyframe> keyList = new List<Keyframe>();

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public AnimationCurve()
        {
        }

        public Keyframe[] keys
        {
            get => keyList.ToArray();
            set
            {
                keyList.Clear();
                if (value != null)
                {
                    keyList.AddRange(value);
                    keyList.Sort((a, b) => a.time.CompareTo(b.time));
                }
            }
        }

        public int length => keyList.Count;
        public Keyframe this[int index] => keyList[index];
        public WrapMode preWrapMode { get; set; } = WrapMode.ClampForever;
        public WrapMode postWrapMode { get; set; } = WrapMode.ClampForever;

        public int AddKey(float time, float value) => AddKey(new Keyframe(time, value));

        public int AddKey(Keyframe key)
        {
            for (int index = 0; index < keyList.Count; index++)
            {
                if (keyList[index].time == key.time)
                {
                    return -1;
                }
                if (keyList[index].time > key.time)
                {
                    keyList.Insert(index, key);
                    return index;
                }
            }
            keyList.Add(key);
            return keyList.Count - 1;
        }

        public int MoveKey(int index, Keyframe key)
        {
            keyList.RemoveAt(index);
            int result = AddKey(key);
            return result < 0 ? index : result;
        }

        public void RemoveKey(int index) => keyList.RemoveAt(index);
        public void ClearKeys() => keyList.Clear();

        public float Evaluate(float time)
        {
            if (keyList.Count == 0)
            {
                return 0f;
            }
            if (keyList.Count == 1)
            {
                return keyList[0].value;
            }
            float start = keyList[0].time;
            float end = keyList[keyList.Count - 1].time;
            float span = end - start;
            if (time < start)
            {
                time = Wrap(time, start, span, preWrapMode);
            }
            else if (time > end)
            {
                time = Wrap(time, start, span, postWrapMode);
            }
            if (time <= start)
            {
                return keyList[0].value;
            }
            if (time >= end)
            {
                return keyList[keyList.Count - 1].value;
            }
            int next = 1;
            while (keyList[next].time < time)
            {
                next++;
            }
            Keyframe from = keyList[next - 1];
            Keyframe to = keyList[next];
            float duration = to.time - from.time;
            if (duration <= 0f)
            {
                return to.value;
            }
            // An infinite tangent is a step: the curve holds the previous value.
            if (float.IsInfinity(from.outTangent) || float.IsInfinity(to.inTangent))
            {
                return from.value;
            }
            float t = (time - from.time) / duration;
            float t2 = t * t;
            float t3 = t2 * t;
            float h00 = 2f * t3 - 3f * t2 + 1f;
            float h10 = t3 - 2f * t2 + t;
            float h01 = -2f * t3 + 3f * t2;
            float h11 = t3 - t2;
            return h00 * from.value + h10 * duration * from.outTangent + h01 * to.value + h11 * duration * to.inTangent;
        }

        private static float Wrap(float time, float start, float span, WrapMode mode)
        {
            if (span <= 0f)
            {
                return start;
            }
            return mode switch
            {
                WrapMode.Loop => start + Mathf.Repeat(time - start, span),
                WrapMode.PingPong => start + Mathf.PingPong(time - start, span),
                _ => time
            };
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd)
            {
                return new AnimationCurve(new Keyframe(timeStart, valueStart));
            }
            float tangent = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
        }

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd)
            {
                return new AnimationCurve(new Keyframe(timeStart, valueStart));
            }
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
        }

        public static AnimationCurve Constant(float timeStart, float timeEnd, float value) => Linear(timeStart, value, timeEnd, value);

        public bool Equals(AnimationCurve other)
        {
            if (other is null || other.keyList.Count != keyList.Count)
            {
                return false;
            }
            for (int index = 0; index < keyList.Count; index++)
            {
                if (!keyList[index].Equals(other.keyList[index]))
                {
                    return false;
                }
            }
            return true;
        }

        public override bool Equals(object other) => other is AnimationCurve curve && Equals(curve);
        public override int GetHashCode() => keyList.Count;
    }
}
