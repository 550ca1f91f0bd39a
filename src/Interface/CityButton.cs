/*
 * Map button for one city. At Start, it is locked (block image shown, not clickable) unless the
 * save data contains its city. If the city is unlocked and currently selected, it also plays the
 * Enlarge animation. State is set only at Start.
 */
using RenriLia.Data;
using UnityEngine;
using UnityEngine.UI;

namespace RenriLia.Interface
{
    public class CityButton : MonoBehaviour
    {
        [SerializeField] private int indexCity;
        [SerializeField] private Image blockImage;

        private Button selfButton;
        private Animator animator;
        
        private static readonly int triggerEnlarge = Animator.StringToHash("Enlarge");

        private void Awake()
        {
            selfButton = GetComponent<Button>();
            animator = GetComponent<Animator>();
        }

        private void Start()
        {
            if (SerializeManager.ContainsCity(indexCity))
            {
                UnlockCity();
                
                // Only an unlocked city can be enlarged, even if it is the current one.
                if ((int) CitySelecter.instance.CurrentCity == indexCity)
                {
                    animator.SetTrigger(triggerEnlarge);
                }
            }
            else
            {
                LockCity();
            }
        }

        private void LockCity()
        {
            blockImage.enabled = true;
            selfButton.interactable = false;
        }

        private void UnlockCity()
        {
            blockImage.enabled = false;
            selfButton.interactable = true;
        }
    }
}
