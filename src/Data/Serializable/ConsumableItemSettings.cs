/*
 * Editor-created asset pairing a purchasable item's price with the amount of game resource it
 * grants.
 */
using UnityEngine;

namespace RenriLia.Data.Serializable
{
    [CreateAssetMenu(menuName = "Game Settings/Consumable Item Settings")]
    public class ConsumableItemSettings : ScriptableObject
    {
        [Tooltip("Цена покупаемого предмета")]
        public int Cost;
        [Tooltip("Количество выдаваемого игрового ресурса при покупке")]
        public int Count; 
    }
}
