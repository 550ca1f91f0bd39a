/*
 * Editor-created asset of level background sprites, read by position through an indexer that
 * throws on an out-of-range index.
 */
using UnityEngine;

namespace RenriLia.Data.Serializable
{
    [CreateAssetMenu(menuName = "Game Settings/LevelBackground Sprites Package")]
    public class LevelBackgroundSpritesPackage : ScriptableObject
    {
        [Tooltip("Набор спрайтов задников для уровней")]
        public Sprite[] spritesBackground;

        public Sprite this[int index]
        {
            get
            {
                return spritesBackground[index];
            }
        }
    }
}
