// Stand-in for the Unity engine: UI Graphic, Text and Image (state only), written from the game's calls.
using System;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;

        /// <summary>The object's RectTransform (null when the object was built with a plain Transform).</summary>
        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;

        [SerializeField] private float fill = 1f;

        /// <summary>Kept within 0..1.</summary>
        public float fillAmount
        {
            get { return fill; }
            set { fill = Mathf.Clamp01(value); }
        }
    }
}
