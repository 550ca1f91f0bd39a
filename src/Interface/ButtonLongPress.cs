using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace RenriLia.Interface
{
    /// <summary>
    /// Button that tells a quick press from a long one: a press released before longPressTime
    /// clicks, and one held that long fires onLongPress at once and no click. Timed in unscaled
    /// time, so it works while the game is paused.
    /// </summary>
    public class ButtonLongPress : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        [SerializeField] private float longPressTime = 0.5f;

        /// <summary>
        /// While false a quick press does nothing; the long press still works.
        /// </summary>
        public bool interactableForQuickPress = true;

        public UnityEvent onClick = new UnityEvent();
        public UnityEvent onLongPress = new UnityEvent();

        private bool isPressed;
        private bool longPressDone;
        private float pressStartTime;

        public void OnPointerDown(PointerEventData eventData)
        {
            isPressed = true;
            longPressDone = false;
            pressStartTime = Time.unscaledTime;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (!isPressed)
                return;

            isPressed = false;

            if (!longPressDone && interactableForQuickPress)
            {
                onClick.Invoke();
            }
        }

        private void Update()
        {
            if (isPressed && !longPressDone && Time.unscaledTime - pressStartTime >= longPressTime)
            {
                longPressDone = true;
                onLongPress.Invoke();
            }
        }
    }
}
