/*
 * Designer-editable thresholds for achievements, created from the Game Settings asset menu. The
 * field defaults apply to newly created assets.
 */
using UnityEngine;

namespace RenriLia.Data.Serializable
{
    [CreateAssetMenu(menuName = "Game Settings/Achievement Settings")]
    public class AchievementSettings : ScriptableObject
    {
        [Tooltip("Сколько звезд нужно собрать в игре в сумме, чтобы получить соответствующее достижение")]
        public int ThreeStarLevelsCollectCount = 50;
        [Tooltip("Сколько котов нужно покормить в сумме, чтобы получить сответствующее достижение")]
        public int CatFeedCount = 200;
        /// <summary>
        /// 108000 seconds is 30 hours of total play.
        /// </summary>
        [Tooltip("Сколько времени нужно провести в игре в сумме, чтобы получить соответствующее достижение (в секундах)")]
        public int TimeSpentCountInSeconds = 108000;
        [Tooltip("Сколько бонусов нужно использовать в игре в сумме, чтобы получить соответствующее достижение")]
        public int BonusSpentCount = 50;
        [Tooltip("Сколько фишек нужно уничтожить за одну комбинацию, чтобы получить соответствующее достижение")]
        public int LotMarksDestroyedCount = 45;
        [Tooltip("Сколько бомб нужно использовать в игре в сумме, чтобы получить соответствующее достижение")]
        public int BombUsedCount = 150;
        [Tooltip("Сколько дней подряд нужно выполнять ежедневные задания, чтобы получить соответствующее достижение")]
        public int DailyTaskConsecutiveLength = 10;
    }
}
