/*
 * Shows an order's items in a speech bubble. It picks the placeholder set for the order's item
 * count (1 to 4) and gives each placeholder the sprite for the order entry at the same position.
 * It then activates the bubble.
 */
using RenriLia.Data;
using RenriLia.Game.Cats;
using UnityEngine;

namespace RenriLia.Interface
{
    public class BossBubble : MonoBehaviour
    {
        [SerializeField] private SpriteRenderer[] PlaceHolders_fourTypes;
        [SerializeField] private SpriteRenderer[] PlaceHolders_threeTypes;
        [SerializeField] private SpriteRenderer[] PlaceHolders_twoTypes;
        [SerializeField] private SpriteRenderer[] PlaceHolder_oneType;

        public void Activate(Order order)
        {
            // Counts other than 1 to 4 leave this array empty, so no placeholder is filled, but
            // the bubble still appears.
            SpriteRenderer[] currentPlaceHoldersArray = new SpriteRenderer[0];

            switch (order.Count)
            {
                case 4:
                    currentPlaceHoldersArray = PlaceHolders_fourTypes;
                    break;
                
                case 3:
                    currentPlaceHoldersArray = PlaceHolders_threeTypes;
                    break;
                case 2:
                    currentPlaceHoldersArray = PlaceHolders_twoTypes;
                    break;
                case 1:
                    currentPlaceHoldersArray = PlaceHolder_oneType;
                    break;
            }

            // The order is indexed by placeholder position, so each set must have no more entries
            // than its count. Placeholders are only turned on here and are never hidden.
            for (int i = 0; i < currentPlaceHoldersArray.Length; i++)
            {
                currentPlaceHoldersArray[i].gameObject.SetActive(true);
                currentPlaceHoldersArray[i].sprite = SpritesManager.OrderSpriteFromType(order[i].Type);
            }
            
            gameObject.SetActive(true);
        }
    }
}
