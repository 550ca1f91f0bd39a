/*
 * On Awake, fills a placeholder in child Text components with the configured item's count or cost.
 * Which value a text receives is decided by the child object's name.
 */
using RenriLia.Data.Serializable;
using UnityEngine;
using UnityEngine.UI; 

namespace RenriLia.Interface
{
    public class AutoReplaceItemTextValues : MonoBehaviour
    {
        [SerializeField] private ConsumableItemSettings consumableItemSettings;
        [SerializeField] private string countToBuyObjectName = "TextCountToBuy";
        [SerializeField] private string costObjectName = "TextCost";
        [SerializeField] private string keyToReplace = "{X}";
        
        

        private void Awake()
        {
            Text[] texts = GetComponentsInChildren<Text>();
            
            for (int i = 0; i < texts.Length; i++)
            {
                // Names must match exactly. If no settings are assigned, nothing is replaced.
                // Because this runs only in Awake, later changes to the settings are not
                // reflected. For example, "Buy {X}" with Count 5 becomes "Buy 5".
                if (texts[i].name == countToBuyObjectName && consumableItemSettings)
                {
                    texts[i].text = texts[i].text.Replace(keyToReplace, consumableItemSettings.Count.ToString());
                }
                
                if (texts[i].name == costObjectName && consumableItemSettings)
                {
                    texts[i].text = texts[i].text.Replace(keyToReplace, consumableItemSettings.Cost.ToString());
                }
            }
            
        }
    }
}
