// Stand-in for the Unity engine: the UI EventSystem (state only), written from the game's calls.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        static readonly List<EventSystem> enabledSystems = new List<EventSystem>();

        public int pixelDragThreshold = 10;

        private GameObject selected;

        /// <summary>The first enabled event system, or null when none is enabled.</summary>
        public static EventSystem current
        {
            get
            {
                enabledSystems.RemoveAll(s => s == null);
                return enabledSystems.Count > 0 ? enabledSystems[0] : null;
            }
        }

        public GameObject currentSelectedGameObject
        {
            get { return selected; }
        }

        /// <summary>
        /// Selects an object, as a touch that lands on it does; the host calls this when a touch
        /// begins on a selectable object such as the map.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected)
        {
            this.selected = selected;
        }

        private void OnEnable()
        {
            if (!enabledSystems.Contains(this))
                enabledSystems.Add(this);
        }

        private void OnDisable()
        {
            enabledSystems.Remove(this);
        }
    }
}
