/*
 * Switches between two title objects. The double-cost title shows while the first-purchase
 * preference reads "false" or is missing. The default title shows otherwise, and after any
 * coins-bought event.
 */
using UnityEngine;
using RenriLia.Services;
namespace RenriLia.Interface
{
    public class FishShopTitleHandler : MonoBehaviour
    {
        [Tooltip("Текст, если игрок уже хоть раз покупал")]
        [SerializeField] private GameObject defaultTitlePrefab;
        [Tooltip("Текст, если игрок ещё не покупал")]
        [SerializeField] private GameObject doubleCostTitlePrefab;
        private void OnEnable()
        {
            // Removing the handler before adding it keeps a single subscription when the object is
            // enabled repeatedly.
            CoinsManager.OnCoinsBought -= DisableDoublePrefab;
            CoinsManager.OnCoinsBought += DisableDoublePrefab;
            SwitchPrefabs(PlayerPrefs.GetString("IsFirstPurchase", "false") == "false");
        }

        /// <summary>
        /// After each call exactly one of the two titles is active.
        /// </summary>
        private void SwitchPrefabs(bool enableDoublePrefab)
        {
            doubleCostTitlePrefab.SetActive(enableDoublePrefab);
            defaultTitlePrefab.SetActive(!enableDoublePrefab);
        }

        private void DisableDoublePrefab()
        {
            SwitchPrefabs(false);
        }

        /// <summary>
        /// Unsubscribing happens only on destroy, so the static event can still reach this handler
        /// while the object is disabled.
        /// </summary>
        private void OnDestroy()
        {
            CoinsManager.OnCoinsBought -= DisableDoublePrefab;
        }
    }
}
