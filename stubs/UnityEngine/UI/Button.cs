// Stand-in for the Unity engine: UI Button, written from the game's calls.
// Press() is what a finger does: the host and the tests call it.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public bool interactable = true;

        /// <summary>
        /// A tap on the button: runs onClick only while the button is active, enabled and
        /// interactable. An exception from a listener is logged (Engine.Errors), as the event
        /// system does, and stops the listeners after it. True when the press was taken.
        /// </summary>
        public bool Press()
        {
            if (!isActiveAndEnabled || !interactable)
                return false;
            try
            {
                onClick.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return true;
        }
    }
}
