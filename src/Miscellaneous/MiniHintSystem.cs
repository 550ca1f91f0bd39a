/*
 * Persistent singleton that shows one small text hint at a time over a screen-sized canvas.
 * ShowMiniHint ignores calls while a hint is visible. Otherwise it moves the hint to the target,
 * sets its key, clamps it inside the screen, then activates it and rebuilds its layout.
 */
using RenriLia.Data.Localization;
using RenriLia.Game;
using UnityEngine;
using UnityEngine.UI;

namespace RenriLia.Miscellaneous
{

    public class MiniHintSystem : MonoBehaviour
    {
        public static MiniHintSystem instance = null;

        [SerializeField] private RectTransform miniHintRect;
        [SerializeField] private RectTransform miniHintObj;
        [SerializeField] private LocalizedText hintText;

        [SerializeField] private float paddingValue;
        [SerializeField] private RectTransform CanvasRect;

        

        void Awake()
        {
            if (instance == null)
            {
                instance = this;
                DontDestroyOnLoad(gameObject);
                // ClampPosition's bounds assume this canvas spans the screen in pixels.
                CanvasRect.sizeDelta = new Vector2(Screen.width, Screen.height);
            }
            else
            {
                // Any later copy is destroyed at once, keeping the first object as the instance.
                DestroyImmediate(gameObject);
            }
        }


        public void ShowMiniHint(RectTransform target, string locId)
        {
            if (miniHintObj.gameObject.activeInHierarchy)
            {
                return;
            }

            miniHintObj.position = target.position;
            hintText.SetKey(locId);
            ClampPosition();

            miniHintObj.gameObject.SetActive(true);
            Canvas.ForceUpdateCanvases();
            // Toggling the layout group makes it recalculate, so the hint resizes to its new text.
            miniHintRect.GetComponent<HorizontalLayoutGroup>().enabled = false;
            miniHintRect.GetComponent<HorizontalLayoutGroup>().enabled = true;
        }



        void ClampPosition()
        {
            // E.g. a 1080-pixel-wide screen, a 400-wide hint and padding 20 give x = 320, so local
            // x is clamped to -320..320.
            var x = (Screen.width - miniHintRect.rect.width) / 2f - paddingValue;
            var y = (Screen.height - miniHintRect.rect.height) / 2f - paddingValue;
            miniHintObj.localPosition = new Vector3(Mathf.Clamp(miniHintObj.localPosition.x, -x, x), Mathf.Clamp(miniHintObj.localPosition.y, -y, y));
        }




    }
}
