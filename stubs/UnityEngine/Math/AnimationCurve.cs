// Stand-in for the Unity engine: AnimationCurve and Keyframe, written from the game's calls.
using System;

namespace UnityEngine
{
    /// <summary>
    /// One key of a curve: a value at a time, with the slopes (value per unit of time) that the
    /// curve has when it arrives at the key (inTangent) and when it leaves it (outTangent).
    /// An infinite tangent makes the curve step instead of blend.
    /// </summary>
    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
            this.inTangent = 0f;
            this.outTangent = 0f;
        }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    /// <summary>
    /// A curve through keyframes, kept sorted by time. Between two keys it is the cubic Hermite
    /// spline set by the keys' values and tangents; before the first key and after the last it
    /// holds their values.
    /// </summary>
    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] private Keyframe[] curveKeys;

        public AnimationCurve()
        {
            curveKeys = new Keyframe[0];
        }

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        /// <summary>
        /// A copy of the keys, sorted by time. Setting copies and sorts the given keys.
        /// </summary>
        public Keyframe[] keys
        {
            get
            {
                return (Keyframe[])curveKeys.Clone();
            }
            set
            {
                Keyframe[] copy = value == null ? new Keyframe[0] : (Keyframe[])value.Clone();
                SortByTime(copy);
                curveKeys = copy;
            }
        }

        public int length
        {
            get { return curveKeys.Length; }
        }

        /// <summary>
        /// A straight line from (timeStart, valueStart) to (timeEnd, valueEnd); both tangents
        /// are the line's slope.
        /// </summary>
        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd)
            {
                return new AnimationCurve(new Keyframe(timeStart, valueStart));
            }
            float slope = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(
                new Keyframe(timeStart, valueStart, 0f, slope),
                new Keyframe(timeEnd, valueEnd, slope, 0f));
        }

        /// <summary>
        /// The curve's value at time. No keys give 0, one key gives its value everywhere.
        /// </summary>
        public float Evaluate(float time)
        {
            Keyframe[] k = curveKeys;
            int count = k.Length;
            if (count == 0)
            {
                return 0f;
            }
            if (count == 1 || time <= k[0].time || float.IsNaN(time))
            {
                return k[0].value;
            }
            if (time >= k[count - 1].time)
            {
                return k[count - 1].value;
            }

            // Binary search for the segment [k[low], k[low + 1]] that holds time.
            int low = 0;
            int high = count - 1;
            while (high - low > 1)
            {
                int middle = (low + high) / 2;
                if (k[middle].time <= time)
                {
                    low = middle;
                }
                else
                {
                    high = middle;
                }
            }
            return EvaluateSegment(k[low], k[high], time);
        }

        private static float EvaluateSegment(Keyframe start, Keyframe end, float time)
        {
            float span = end.time - start.time;
            if (span <= 0f)
            {
                return end.value;
            }
            if (float.IsInfinity(start.outTangent) || float.IsInfinity(end.inTangent))
            {
                return start.value;
            }

            double s = (time - start.time) / (double)span;
            double s2 = s * s;
            double s3 = s2 * s;

            // Hermite basis; the tangents are slopes per unit time, so they are scaled by the span.
            double h00 = 2.0 * s3 - 3.0 * s2 + 1.0;
            double h10 = s3 - 2.0 * s2 + s;
            double h01 = -2.0 * s3 + 3.0 * s2;
            double h11 = s3 - s2;

            double m0 = (double)start.outTangent * span;
            double m1 = (double)end.inTangent * span;
            return (float)(h00 * start.value + h10 * m0 + h01 * end.value + h11 * m1);
        }

        private static void SortByTime(Keyframe[] array)
        {
            // Insertion sort: stable, so keys at the same time keep their given order.
            for (int i = 1; i < array.Length; i++)
            {
                Keyframe current = array[i];
                int j = i - 1;
                while (j >= 0 && array[j].time > current.time)
                {
                    array[j + 1] = array[j];
                    j--;
                }
                array[j + 1] = current;
            }
        }
    }
}
