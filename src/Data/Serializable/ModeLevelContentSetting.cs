/*
 * Links a level mode type to its pre-start illustration and localisation id.
 */
using RenriLia.Game;

namespace RenriLia.Data.Serializable
{
    [System.Serializable]
    public class ModeLevelContentSetting
    {
        public LevelModeType type;
        public UnityEngine.Sprite preStartIllustration;
        public string preStartLocId;
    }
}
