// Stand-in for the Unity engine: UI ScrollRect (state only), written from the game's calls.
using System;

namespace UnityEngine.UI
{
    public class ScrollRect : MonoBehaviour
    {
        public bool horizontal = true;
        public bool vertical = true;

        /// <summary>Kept as given: 1 is the top, 0 the bottom.</summary>
        public float verticalNormalizedPosition = 1f;
    }
}
