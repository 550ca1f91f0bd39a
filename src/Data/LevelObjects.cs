using System.Linq;
using RenriLia.Game.Levels;
using UnityEngine;

namespace RenriLia.Data
{
    /// <summary>
    /// Lookups over the level buttons of the city currently placed on the map.
    /// </summary>
    public static class LevelObjects
    {
        /// <summary>
        /// Inactive buttons are included; a level that is not on this map gives null.
        /// </summary>
        public static MapLevel GetMapLevel(int levelIndex)
        {
            return GetAllMapLevels().FirstOrDefault(level => level.levelIndex == levelIndex);
        }

        /// <summary>
        /// The open level with the highest index on this map, or null when none of its levels is
        /// open.
        /// </summary>
        public static MapLevel GetLastOpenedMapLevel()
        {
            return GetAllMapLevels().Where(level => SerializeManager.LevelIsOpen(level.levelIndex))
                                    .OrderBy(level => level.levelIndex)
                                    .LastOrDefault();
        }

        public static void AutoSizeAllLevels(AnimationCurve curve)
        {
            foreach (var level in GetAllMapLevels())
            {
                level.AutoSize(curve);
            }
        }

        private static MapLevel[] GetAllMapLevels()
        {
            return MapReferences.instance.map.GetComponentsInChildren<MapLevel>(true);
        }
    }
}
