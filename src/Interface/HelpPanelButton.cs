/*
 * Configures one help button from its settings entry. If the entry needs a later level than the
 * one opened, the button is locked and covered. Otherwise it takes the entry's tutorial type,
 * sprite and scale.
 */
using UnityEngine;
using UnityEngine.UI;

using RenriLia.Data.Serializable;

namespace RenriLia.Interface
{
    public class HelpPanelButton : MonoBehaviour
    {
        public TutorialType tutorialType;
        [SerializeField] private Image image;
        [SerializeField] private Image blockImage;

        public Button thisButton;

        public void Initialize(HelpPanelButtonElement element, int openedLevelIndex)
        {
            // With needOpenedLevelIndex 5 and opened index 3, the button is locked. Equal values
            // count as unlocked.
            if (element.needOpenedLevelIndex > openedLevelIndex)
            {
                thisButton.interactable = false;
                blockImage.enabled = true;
            }
            else
            {
                tutorialType = element.type;
                image.sprite = element.sprite;
                var rectTransform = image.rectTransform;
                // The current scale is multiplied, not replaced, so calling Initialize again on
                // the same button compounds the size.
                rectTransform.localScale = rectTransform.localScale * element.sizeMultiplier;
            }
        }
    }
}
