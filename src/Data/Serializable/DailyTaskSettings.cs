/*
 * Editor-created asset configuring daily task rewards: a set of big prizes, plus a fish award and
 * a count of random bonuses for each of three tasks. The cat tap and star collect tasks also carry
 * a target count to reach within a day. The first attempt task has no target count, because a
 * single level completed on the first try meets it. Nothing here checks that any count is
 * positive.
 */
using RenriLia.Miscellaneous.DailyReward;
using UnityEngine;

namespace RenriLia.Data.Serializable
{
    [CreateAssetMenu(menuName = "Game Settings/Daily Task Settings")]
    public class DailyTaskSettings : ScriptableObject
    {
        public DailyReward[] bigPrizes;

        [Header("Cat Tap Task Settings")]
        [Tooltip("Настройка количества котиков, которых нужно погладить чтобы получить награду")]
        public int catTapAimCount = 5;
        [Tooltip("Количество рыбок награды за выполнение поглаживания котиков")]
        public int catTapFishAward = 1;
        [Tooltip("Количество случайных бонусов награды за выполнение поглаживания котиков")]
        public int catTapFishAwardRandomBonus = 1;
        
        
        [Header("Star Collect Task Settings")]
        [Tooltip("Настройка количества звезд, которое нужно собрать за день, чтобы получить награду")]
        public int starCollectAimCount = 10;
        [Tooltip("Количество рыбок награды за выполнение сбора звезд")]
        public int starCollectFishAward = 1;
        [Tooltip("Количество случайных бонусов награды за выполнение сбора звезд")]
        public int starCollectAwardRandomBonus = 1;

        [Header("First Attempt Task Settings")]
        [Tooltip("Количество рыбок награды за прохождение уровня с первой попытки")]
        public int firstAttemptFishAward = 1;
        [Tooltip("Количество случайных бонусов награды за прохождение уровня с первой попытки")]
        public int firstAttemptAwardRandomBonus = 1;
    }
}
