/*
 * Shows one shop page out of several, switched by tab buttons. Initialize wires each tab to the
 * page with the same index, shows the requested page and activates the panel.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RenriLia.Interface
{
    public class BigShopPanel : MonoBehaviour
    {
        [SerializeField] private GameObject[] shops;
        [SerializeField] private HideableButton[] tabButtons;

        public void Initialize(int shopIndex)
        {
            for (int i = 0; i < tabButtons.Length; i++)
            {
                // Old listeners are removed first, so calling Initialize again does not stack
                // duplicate click handlers.
                tabButtons[i].GetComponent<Button>().onClick.RemoveAllListeners();
                // Each lambda captures its own copy of i; capturing i directly would make every
                // tab use the final loop value.
                int index = i;
                tabButtons[i].GetComponent<Button>().onClick.AddListener(() =>
                {
                    ChooseShop(index);
                });
            }

            ChooseShop(shopIndex);
            
            gameObject.SetActive(true);
        }
        

        public void ChooseShop(ShopType shopType)
        {
            for (int i = 0; i < shops.Length; i++)
            {
                // Pages are matched by array position, so shops must follow ShopType's numeric
                // order. An out-of-range index hides every page.
                if (i == (int) shopType)
                {
                    shops[i].SetActive(true);
                }
                else
                {
                    shops[i].SetActive(false);
                }
            }
        }
        
        public void ChooseShop(int shopIndex)
        {
            ChooseShop((ShopType) shopIndex);
        }
    }
}
