/*
 * Shows food on a visitor's plate. Crowd turns on the image for one food type, or the boss image,
 * and marks the plate crowded. Disabling the object hides every image and clears that mark.
 * ChangeViewToPlatter swaps the plate sprites for the platter sprites.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RenriLia.Game.Cats
{
    public class Plate : MonoBehaviour
    {
        public Transform aimForFlyingFood;
        [SerializeField] private Image[] plateFoodImages;
        [SerializeField] private Image plateBossImage;

        [SerializeField] private GameObject plateSprites;
        [SerializeField] private GameObject platterSprites;
        
        public bool isCrowded;

        /// <summary>
        /// Начинка перетекает в тарелку
        /// </summary>
        /// <param name="type"></param>
        /// <param name="isBoss"></param>
        public void Crowd(SimpleMarkType type, bool isBoss = false)
        {
            // Boss food always shows the single boss image, whatever its type. Other food indexes
            // plateFoodImages by the type's integer value, and null entries are skipped, though
            // isCrowded is still set.
            if (isBoss)
            {
                plateBossImage.enabled = true;
            }
            else if (plateFoodImages[(int)type] != null)
            {
                plateFoodImages[(int)type].enabled = true;    
            }

            isCrowded = true;
        }

        /// <summary>
        /// Clears every food image and the crowded flag so the plate starts empty the next time it
        /// is enabled.
        /// </summary>
        private void OnDisable()
        {
            foreach (Image image in plateFoodImages)
            {
                if (image != null)
                {
                    image.enabled = false;
                }
            }

            plateBossImage.enabled = false;
            
            isCrowded = false;
        }

        public void ChangeViewToPlatter()
        {
            platterSprites.SetActive(true);
            plateSprites.SetActive(false);
        }
    }
}
