/*
 * Holds four visitor sprites as one asset, created through the editor's Game Settings menu.
 */
using UnityEngine;

namespace RenriLia.Data.Serializable
{
    [CreateAssetMenu(menuName = "Game Settings/Visitor Sprites Package")]
    public class VisitorSpritesPackage : ScriptableObject
    {
        public Sprite spriteSad;
        public Sprite spritePleasant;
        public Sprite spriteJoy;
        public Sprite spritePaws;
    }
}
