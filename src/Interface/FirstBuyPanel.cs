/*
 * Shows the panel while the stored first-purchase preference reads "false" or is missing. It hides
 * the panel otherwise, and also whenever a coins-bought event fires.
 */
using RenriLia.Services;
using UnityEngine;

namespace RenriLia.Interface
{
    public class FirstBuyPanel : MonoBehaviour
    {
        [SerializeField] private GameObject panel;
        private void OnEnable()
        {
            // Removing the handler before adding it keeps exactly one subscription across repeated
            // enables.
            CoinsManager.OnCoinsBought -= DeactivatePanel;
            CoinsManager.OnCoinsBought += DeactivatePanel;
            // The "false" default makes a missing key count as no purchase yet.
            if (PlayerPrefs.GetString("IsFirstPurchase", "false") == "false")
            {
                ActivatePanel();
            }
            else
            {
                DeactivatePanel();
            }
        }
        private void ActivatePanel()
        {
            panel.SetActive(true);
        }

        private void DeactivatePanel()
        {
            panel.SetActive(false);
        }

        private void OnDestroy()
        {
            CoinsManager.OnCoinsBought -= DeactivatePanel;
        }
    }
}
