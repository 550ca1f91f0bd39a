// Stand-in for the Unity engine: Renderer, SpriteRenderer, TrailRenderer and ParticleSystemRenderer (state only), written from the game's calls.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] private bool enabledValue = true;

        public bool enabled
        {
            get { return enabledValue; }
            set { enabledValue = value; }
        }

        /// <summary>Kept as given; nothing is drawn with it.</summary>
        public Material material;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public int sortingOrder;
    }

    public class TrailRenderer : Renderer
    {
    }

    public class ParticleSystemRenderer : Renderer
    {
    }
}
