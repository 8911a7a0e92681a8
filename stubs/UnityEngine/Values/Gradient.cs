// Working replacement for Unity's Gradient: colour and alpha keys evaluated by blending or stepping.
using System;

namespace UnityEngine
{
    /// <summary>
    /// When keys of either kind are set, they are copied and sorted by time. Evaluate clamps the
    /// time to 0..1, samples the colour keys and the alpha keys separately through the same Sample
    /// walk, and puts the alpha onto the colour at the end.
    /// </summary>
    public enum GradientMode
    {
        Blend = 0,
        Fixed = 1,
        PerceptualBlend = 2
    }

    [Serializable]
    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color col, float time)
        {
            color = col;
            this.time = time;
        }
    }

    [Serializable]
    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;

        public GradientAlphaKey(float alpha, float time)
        {
            this.alpha = alpha;
            this.time = time;
        }
    }

    [Serializable]
    public class Gradient : IEquatable<Gradient>
    {
        private GradientColorKey[] colorKeyArray = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        private GradientAlphaKey[] alphaKeyArray = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

        public GradientMode mode { get; set; }

        public GradientColorKey[] colorKeys
        {
            get => (GradientColorKey[])colorKeyArray.Clone();
            set
            {
                colorKeyArray = (GradientColorKey[])value.Clone();
                Array.Sort(colorKeyArray, (a, b) => a.time.CompareTo(b.time));
            }
        }

        public GradientAlphaKey[] alphaKeys
        {
            get => (GradientAlphaKey[])alphaKeyArray.Clone();
            set
            {
                alphaKeyArray = (GradientAlphaKey[])value.Clone();
                Array.Sort(alphaKeyArray, (a, b) => a.time.CompareTo(b.time));
            }
        }

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            this.colorKeys = colorKeys;
            this.alphaKeys = alphaKeys;
        }

        public Color Evaluate(float time)
        {
            time = Mathf.Clamp01(time);
            Color color = Color.white;
            float alpha = 1f;
            int count = colorKeyArray.Length;
            if (count > 0)
            {
                color = Sample(count, index => colorKeyArray[index].time, index => (Vector4)colorKeyArray[index].color, time);
            }
            if (alphaKeyArray.Length > 0)
            {
                alpha = Sample(alphaKeyArray.Length, index => alphaKeyArray[index].time, index => new Vector4(alphaKeyArray[index].alpha, 0f, 0f, 0f), time).x;
            }
            color.a = alpha;
            return color;
        }

        private Vector4 Sample(int count, Func<int, float> timeAt, Func<int, Vector4> valueAt, float time)
        {
            if (time <= timeAt(0))
            {
                return valueAt(0);
            }
            for (int index = 1; index < count; index++)
            {
                float keyTime = timeAt(index);
                if (time <= keyTime)
                {
                    // Every mode other than Fixed, PerceptualBlend included, blends linearly on
                    // the stored values here. Unity blends PerceptualBlend in a perceptual colour
                    // space.
                    if (mode == GradientMode.Fixed)
                    {
                        return valueAt(index);
                    }
                    float previousTime = timeAt(index - 1);
                    float t = keyTime > previousTime ? (time - previousTime) / (keyTime - previousTime) : 1f;
                    return Vector4.LerpUnclamped(valueAt(index - 1), valueAt(index), t);
                }
            }
            return valueAt(count - 1);
        }

        public bool Equals(Gradient other)
        {
            if (other is null || other.mode != mode || other.colorKeyArray.Length != colorKeyArray.Length || other.alphaKeyArray.Length != alphaKeyArray.Length)
            {
                return false;
            }
            for (int index = 0; index < colorKeyArray.Length; index++)
            {
                if (!colorKeyArray[index].Equals(other.colorKeyArray[index]))
                {
                    return false;
                }
            }
            for (int index = 0; index < alphaKeyArray.Length; index++)
            {
                if (!alphaKeyArray[index].Equals(other.alphaKeyArray[index]))
                {
                    return false;
                }
            }
            return true;
        }

        public override bool Equals(object other) => other is Gradient gradient && Equals(gradient);
        public override int GetHashCode() => colorKeyArray.Length * 31 + alphaKeyArray.Length;
    }
}
