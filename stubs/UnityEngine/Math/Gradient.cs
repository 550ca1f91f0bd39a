// Stand-in for the Unity engine: Gradient with its color and alpha keys, written from the game's calls.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color col, float time)
        {
            this.color = col;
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

    /// <summary>
    /// A color ramp over [0, 1]. The color keys give r, g, b and the alpha keys give a; each is
    /// blended linearly between its neighbouring keys and held beyond the first and last key.
    /// A new gradient is opaque white from end to end.
    /// </summary>
    [Serializable]
    public class Gradient
    {
        private GradientColorKey[] gradientColorKeys;
        private GradientAlphaKey[] gradientAlphaKeys;

        public Gradient()
        {
            gradientColorKeys = new GradientColorKey[]
            {
                new GradientColorKey(Color.white, 0f),
                new GradientColorKey(Color.white, 1f)
            };
            gradientAlphaKeys = new GradientAlphaKey[]
            {
                new GradientAlphaKey(1f, 0f),
                new GradientAlphaKey(1f, 1f)
            };
        }

        /// <summary>
        /// A copy of the color keys, sorted by time. Setting copies and sorts the given keys.
        /// </summary>
        public GradientColorKey[] colorKeys
        {
            get
            {
                return (GradientColorKey[])gradientColorKeys.Clone();
            }
            set
            {
                GradientColorKey[] copy = value == null ? new GradientColorKey[0] : (GradientColorKey[])value.Clone();
                Array.Sort(copy, (a, b) => a.time.CompareTo(b.time));
                gradientColorKeys = copy;
            }
        }

        /// <summary>
        /// A copy of the alpha keys, sorted by time. Setting copies and sorts the given keys.
        /// </summary>
        public GradientAlphaKey[] alphaKeys
        {
            get
            {
                return (GradientAlphaKey[])gradientAlphaKeys.Clone();
            }
            set
            {
                GradientAlphaKey[] copy = value == null ? new GradientAlphaKey[0] : (GradientAlphaKey[])value.Clone();
                Array.Sort(copy, (a, b) => a.time.CompareTo(b.time));
                gradientAlphaKeys = copy;
            }
        }

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            this.colorKeys = colorKeys;
            this.alphaKeys = alphaKeys;
        }

        /// <summary>
        /// The color at time. With no color keys the color is white, with no alpha keys alpha is 1.
        /// </summary>
        public Color Evaluate(float time)
        {
            Color result = Interpolate(gradientColorKeys, k => k.time, k => k.color, Color.Lerp, time, Color.white);
            result.a = Interpolate(gradientAlphaKeys, k => k.time, k => k.alpha, Mathf.Lerp, time, 1f);
            return result;
        }

        /// <summary>The value at time between the sorted keys: the end key's value past either end, none without keys.</summary>
        private static T Interpolate<TKey, T>(TKey[] keys, Func<TKey, float> timeOf, Func<TKey, T> valueOf, Func<T, T, float, T> lerp, float time, T none)
        {
            if (keys.Length == 0)
            {
                return none;
            }
            if (time <= timeOf(keys[0]))
            {
                return valueOf(keys[0]);
            }
            if (time >= timeOf(keys[keys.Length - 1]))
            {
                return valueOf(keys[keys.Length - 1]);
            }
            int i = 1;
            while (timeOf(keys[i]) < time)
            {
                i++;
            }
            float span = timeOf(keys[i]) - timeOf(keys[i - 1]);
            float t = span > 0f ? (time - timeOf(keys[i - 1])) / span : 1f;
            return lerp(valueOf(keys[i - 1]), valueOf(keys[i]), t);
        }
    }
}
