// Stand-in for the Unity engine: UI Outline effect, HorizontalLayoutGroup and Canvas (state only), written from the game's calls.
using System;

namespace UnityEngine.UI
{
    public class Outline : MonoBehaviour
    {
    }

    public class HorizontalLayoutGroup : MonoBehaviour
    {
    }
}

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        /// <summary>Nothing is laid out or drawn here, so there is nothing to bring up to date.</summary>
        public static void ForceUpdateCanvases()
        {
        }
    }
}
