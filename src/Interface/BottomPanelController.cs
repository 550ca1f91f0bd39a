/*
 * At Start, hides the super cat button when super cats are not yet opened and makes every bonus
 * button non-interactive when bonuses are not yet opened. Nothing here restores them if the
 * features open later.
 */
using RenriLia.Miscellaneous;
using UnityEngine;

namespace RenriLia.Interface
{
    public class BottomPanelController : MonoBehaviour
    {
        [SerializeField] private HideableButton superCatButton;
        
        [SerializeField] private HideableButton[] bonusButtons;

        private void Start()
        {
            if (!FeatureManager.instance.SuperCatsAreOpened())
            {
                superCatButton.gameObject.SetActive(false);
            }

            if (!FeatureManager.instance.BonusesAreOpened())
            {
                for (int i = 0; i < bonusButtons.Length; i++)
                {
                    bonusButtons[i].Disinteract();
                }
            }
        }
    }
}
