/*
 * Marks one button in a group as chosen. Awake caches each button's child image with the
 * configured name, its RectTransform and its starting scale, and hooks each click to ChooseButton
 * with that button's index. ChooseButton gives the chosen button the standard color and an
 * enlarged scale, and returns every other button to the dimmed color and its starting scale.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace RenriLia.Interface
{
    public class ButtonsChoicer : MonoBehaviour
    {
        [SerializeField] private Button[] buttons;
        [SerializeField] private string buttonImageObjectName = "Sprite";
        [SerializeField] private Color notChosenColor;
        [SerializeField] private Color buttonStandartColor;
        [SerializeField] private float chosenSizeMultipler;

        private Image[] buttonImages;
        private RectTransform[] buttonTransforms;
        private Vector3[] buttonStandartSizes;

        private void Awake()
        {
            buttonImages = new Image[buttons.Length];
            buttonStandartSizes = new Vector3[buttons.Length];
            buttonTransforms = new RectTransform[buttons.Length];
            
            
            for (int i = 0; i < buttons.Length; i++)
            {
                // ChooseButton colors this image, so each button needs a child Image with exactly
                // this name.
                buttonImages[i] = buttons[i].GetComponentsInChildren<Image>()
                    .FirstOrDefault(e => e.name == buttonImageObjectName);
                buttonTransforms[i] = buttons[i].GetComponent<RectTransform>();
                // Starting scales are stored so that enlarging always starts from the original.
                // For example, scale 1 with a multiplier of 1.2 stays 1.2 no matter how often the
                // button is chosen.
                buttonStandartSizes[i] = buttonTransforms[i].localScale;
            }
            
            for (int i = 0; i < buttons.Length; i++)
            {
                var tempButton = buttons[i];
                
                int index = i;
                
                tempButton.onClick.AddListener(() =>
                {
                    ChooseButton(index);
                });
            }
        }

        public void ChooseButton(int index)
        {
            for (int i = 0; i < buttons.Length; i++)
            {
                if (i == index)
                {
                    buttonImages[i].color = buttonStandartColor;
                    buttonTransforms[i].localScale = buttonStandartSizes[i] * chosenSizeMultipler;
                }
                else
                {
                    buttonImages[i].color = notChosenColor;
                    buttonTransforms[i].localScale = buttonStandartSizes[i];
                }
            }
        }
    }
}
