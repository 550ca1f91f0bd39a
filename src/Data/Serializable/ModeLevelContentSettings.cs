/*
 * Holds one ModeLevelContentSetting per level mode in an editor asset; GetSetting returns the
 * first entry whose type matches, or null when none does.
 */
using UnityEngine;
using RenriLia.Game;

namespace RenriLia.Data.Serializable
{
    [CreateAssetMenu(menuName = "Game Settings/Mode Level Content Settings")]
    public class ModeLevelContentSettings : ScriptableObject
    {
        [SerializeField] ModeLevelContentSetting[] settings;

        public ModeLevelContentSetting GetSetting(LevelModeType type)
        {
            for (int i = 0; i < settings.Length; i++)
            {
                if (settings[i].type == type) {
                    return settings[i];
                }
            }

            return null;
        }
    }
}
