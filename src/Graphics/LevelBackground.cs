/*
 * Puts the current city background from SuperCatSystem into the attached Image; the Image is
 * looked up in Awake and assigned in Start.
 */
using RenriLia.Miscellaneous.SuperCats;
using UnityEngine;
using UnityEngine.UI;

namespace RenriLia.Graphics
{
    public class LevelBackground : MonoBehaviour
    {
        private Image selfImage;

        private void Awake()
        {
            selfImage = GetComponent<Image>();
        }

        private void Start()
        {
            selfImage.sprite = SuperCatSystem.instance.GetCurrentCityBackground();
        }
    }
}
