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
            Color result = Color.white;
            GradientColorKey[] c = gradientColorKeys;
            if (c.Length > 0)
            {
                if (time <= c[0].time)
                {
                    result = c[0].color;
                }
                else if (time >= c[c.Length - 1].time)
                {
                    result = c[c.Length - 1].color;
                }
                else
                {
                    int i = 1;
                    while (c[i].time < time)
                    {
                        i++;
                    }
                    float span = c[i].time - c[i - 1].time;
                    float t = span > 0f ? (time - c[i - 1].time) / span : 1f;
                    result = Color.Lerp(c[i - 1].color, c[i].color, t);
                }
            }

            float alpha = 1f;
            GradientAlphaKey[] a = gradientAlphaKeys;
            if (a.Length > 0)
            {
                if (time <= a[0].time)
                {
                    alpha = a[0].alpha;
                }
                else if (time >= a[a.Length - 1].time)
                {
                    alpha = a[a.Length - 1].alpha;
                }
                else
                {
                    int i = 1;
                    while (a[i].time < time)
                    {
                        i++;
                    }
                    float span = a[i].time - a[i - 1].time;
                    float t = span > 0f ? (time - a[i - 1].time) / span : 1f;
                    alpha = Mathf.Lerp(a[i - 1].alpha, a[i].alpha, t);
                }
            }
            return new Color(result.r, result.g, result.b, alpha);
        }
    }
}
