/*
 * Editor-created asset that lists mark effect entries and a flag saying whether effect pools may
 * grow.
 */
using UnityEngine;

namespace RenriLia.Data
{
    [CreateAssetMenu(menuName = "Game Settings/Mark Effects Settings")]
    public class MarkEffectsSettings : ScriptableObject
    {
        public bool expandableEffectPools;
        public MarkEffectSetting[] settings;
    }
}
