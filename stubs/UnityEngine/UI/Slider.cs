// Stand-in for the Unity engine: UI Slider (state only), written from the game's calls.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Slider : MonoBehaviour
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        public SliderEvent onValueChanged = new SliderEvent();

        [SerializeField] private float current;

        /// <summary>
        /// Kept within the slider's range, 0..1 (the game never changes the range); a new value
        /// raises onValueChanged with it.
        /// </summary>
        public float value
        {
            get { return current; }
            set
            {
                float clamped = Mathf.Clamp01(value);
                if (clamped == current)
                    return;
                current = clamped;
                onValueChanged.Invoke(clamped);
            }
        }
    }
}
