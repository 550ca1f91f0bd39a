/*
 * Holds the level-icon sprites for each level mode and picks one by mode and unlock/completion
 * state. Each array needs at least three entries, in the order open, closed, completed.
 */
using UnityEngine;
using RenriLia.Game;

namespace RenriLia.Graphics
{
    /// <summary>
    /// Дата-ассет со спрайтами иконок уровней на карте
    /// </summary>
    [CreateAssetMenu(menuName = "Game Settings/MapLevel Icon Settings")]
    public class MapLevelIconSettings : ScriptableObject
    {
        [Tooltip("Спрайты иконок уровней классического режима, в следующем порядке: открытый, закрытый, пройденный")]
        public Sprite[] spritesClassic;

        [Tooltip("Спрайты иконок уровней режима на время, в следующем порядке: открытый, закрытый, пройденный")]
        public Sprite[] spritesTimeMode;

        [Tooltip("Спрайты иконок уровней режима День Рождения, в следующем порядке: открытый, закрытый, пройденный")]
        public Sprite[] spritesBirthday;

        [Tooltip("Спрайты иконок уровней режима Босс, в следующем порядке: открытый, закрытый, пройденный")]
        public Sprite[] spritesBoss;

        [Tooltip("Спрайты иконок уровней режима Бизнес Кот, в следующем порядке: открытый, закрытый, пройденный")]
        public Sprite[] spritesBusinessCat;

        [Tooltip("Спрайты иконок уровней режима Кот-Пчелка, в следующем порядке: открытый, закрытый, пройденный")]
        public Sprite[] spritesHoney;

        /// <summary>
        /// Returns null for any mode without a case below.
        /// </summary>
        public Sprite GetIcon(LevelModeType mode, bool isActive, bool isCompleted)
        {
            // Inactive levels always map to index 1 (closed), even if marked completed. Active
            // levels map to 2 when completed and 0 otherwise. For example, isActive = true and
            // isCompleted = false gives 0.
            int stateIndex = isActive ? (isCompleted ? 2 : 0) : 1;
           
            switch (mode)
            {
                case LevelModeType.Classic:
                    return spritesClassic[stateIndex];
                case LevelModeType.Boss:
                    return spritesBoss[stateIndex];
                case LevelModeType.Time:
                    return spritesTimeMode[stateIndex];
                case LevelModeType.BusinessCat:
                    return spritesBusinessCat[stateIndex];
                case LevelModeType.Birthday:
                    return spritesBirthday[stateIndex];
                case LevelModeType.Honey:
                    return spritesHoney[stateIndex];
                default:
                    return null;
            }
        }
    }
}
