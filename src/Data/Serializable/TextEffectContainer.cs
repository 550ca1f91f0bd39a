/*
 * Editor asset that maps each TextEffectType to a sprite by its integer value, so the array order
 * must follow the enum.
 */
using UnityEngine;
using RenriLia.Game;

namespace RenriLia.Data.Serializable
{
    [CreateAssetMenu(menuName = "Game Settings/Text Effects Container")]
    public class TextEffectContainer : ScriptableObject
    {
        public Sprite[] sprites;

        public Sprite TextEffectSpriteeFromType(TextEffectType textEffectType)
        {
            return sprites[(int)textEffectType];
        }
    }
}
