/*
 * Shows the sprite for the current language index on an Image: graphics[0] for English,
 * graphics[1] for Russian, so both entries are needed. Call ResetValue again after a language
 * change.
 */
using UnityEngine;
using UnityEngine.UI;
using RenriLia.Data.Localization;

namespace RenriLia.Data.Localization
{
    [RequireComponent(typeof(Image))]
    public class LocalizedGraphic : MonoBehaviour
    {
        [SerializeField] private Sprite[] graphics;

        private Image image;

        private void Awake()
        {
            ResetValue();
        }

        public int GetValue()
        {
            if (LocalizationManager.instance != null)
            {
                return LocalizationManager.instance.GetCurrentLocalizationIndex();
            }
            // -1 when no manager exists; ResetValue then keeps the current sprite.
            return -1;
        }

        public void ResetValue()
        {
            // ReferenceEquals skips Unity's overloaded null check, so the Image is fetched only on
            // the first call.
            if (ReferenceEquals(image, null))
            {
                image = GetComponent<Image>();
            }

            var index = GetValue();

            if (index >= 0)
                image.sprite = graphics[index];
        }
    }
}
