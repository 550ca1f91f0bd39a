/*
 * Tints an image by evaluating a gradient at the slider's current value, once in Awake and again
 * on every value change.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RenriLia.Graphics
{
    [RequireComponent(typeof(Slider))]
    public class ProgressBarImageMutator : MonoBehaviour
    {
        [SerializeField] private Image imageToChange;
        [SerializeField] private Gradient changeGradient;

        private Slider thisSlider;

        private void Awake()
        {
            thisSlider = GetComponent<Slider>();
            thisSlider.onValueChanged.AddListener(delegate { ChangeColor(); });
            ChangeColor(); //Init
        }

        private void ChangeColor()
        {
            imageToChange.color = changeGradient.Evaluate(thisSlider.value);
        }

        private void OnDestroy()
        {
            if (thisSlider != null)
            {
                // Removes every listener on the slider's onValueChanged, not only the one added in
                // Awake.
                thisSlider.onValueChanged.RemoveAllListeners();
            }
        }
    }
}
