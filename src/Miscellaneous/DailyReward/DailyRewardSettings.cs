/*
 * Holds the ordered list of daily rewards as an asset. Buttons read entries by their id.
 */
using UnityEngine;

namespace RenriLia.Miscellaneous.DailyReward
{
    [CreateAssetMenu(menuName = "Game Settings/Daily Reward Settings")]
    public class DailyRewardSettings : ScriptableObject
    {
        [Tooltip("Массив всех ежедневных наград")]
        public DailyReward[] dailyRewards;
    }
}
