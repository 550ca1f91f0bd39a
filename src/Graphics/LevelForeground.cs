/*
 * Puts the foreground sprite from LevelSceneBundleManager into the attached Image; it is fetched
 * in Awake and assigned in Start.
 */
using RenriLia.Data;
using UnityEngine;
using UnityEngine.UI;

namespace RenriLia.Graphics
{
    public class LevelForeground : MonoBehaviour
    {
        private Image selfImage;

        private void Awake()
        {
            selfImage = GetComponent<Image>();
        }

        private void Start()
        {
            selfImage.sprite = LevelSceneBundleManager.instance.GetForeground();
        }
    }
}
