using RenriLia.Services;
using UnityEngine;

namespace RenriLia.Interface
{
    /// <summary>
    /// Shop panel selling bonuses and fridges for goldfish. Its folders (tabs) are indexed by
    /// folderType; buttons the player cannot afford are greyed out.
    /// </summary>
    public class ShopBonusesPanel : ShopPanel
    {
        [SerializeField] private GameObject[] folders;
        [SerializeField] private BuyButton[] buyButtons;
        [SerializeField] private CountUpdater[] counters;

        /// <summary>
        /// Opens the panel on one folder; a folderType outside the array hides them all.
        /// </summary>
        public void Initialize(int folderType)
        {
            for (int i = 0; i < folders.Length; i++)
            {
                folders[i].SetActive(i == folderType);
            }

            gameObject.SetActive(true);
            UpdateCounters();
            CheckInteractable();
        }

        public override void UpdateCounters()
        {
            foreach (var counter in counters)
            {
                counter.UpdateCount();
            }
        }

        /// <summary>
        /// A button without item settings has no known cost here and stays as it is.
        /// </summary>
        public override void CheckInteractable()
        {
            foreach (var button in buyButtons)
            {
                if (button.consumableItemSettings != null)
                {
                    button.SetInteractive(CoinsManager.CoinsCount >= button.consumableItemSettings.Cost);
                }
            }
        }
    }
}
