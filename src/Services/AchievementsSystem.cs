using RenriLia.Data.Serializable;
using RenriLia.Debug;
using RenriLia.Game;
using UnityEngine;

namespace RenriLia.Services
{
    /// <summary>
    /// Persistent singleton that unlocks Google Play Games achievements through Social.ReportProgress.
    /// The ids of GPGSIds go in order: the first thirteen to AchievementType, the next nine to the
    /// cities from Village to Berlin; the bonus city has none.
    /// </summary>
    [DisallowMultipleComponent]
    public class AchievementsSystem : MonoBehaviour
    {
        public static AchievementsSystem instance;

        /// <summary>
        /// The counts at which the counting achievements open; their callers compare with them.
        /// </summary>
        public AchievementSettings settings;

        private static readonly string[] achievementIds =
        {
            GPGSIds.achievement,    // WeekPlaying
            GPGSIds.achievement_2,  // ThreeStarLevelsCollect
            GPGSIds.achievement_3,  // ComboCA
            GPGSIds.achievement_4,  // CloudDissolve
            GPGSIds.achievement_5,  // CatsFeed
            GPGSIds.achievement_6,  // TimeSpent
            GPGSIds.achievement_7,  // FastFeed
            GPGSIds.achievement_8,  // BonusUsing
            GPGSIds.achievement_9,  // LastStepVictory
            GPGSIds.achievement_10, // LotMarksDestroyed
            GPGSIds.achievement_11, // ThreeCatsSimult
            GPGSIds.achievement_12, // BombUsed
            GPGSIds.achievement_13  // DailyTaskConsecutive
        };

        private static readonly string[] cityAchievementIds =
        {
            GPGSIds.achievement_14, // Village
            GPGSIds.achievement_15, // London
            GPGSIds.achievement_16, // NewYork
            GPGSIds.achievement_17, // Tokyo
            GPGSIds.achievement_18, // Village2
            GPGSIds.achievement_19, // Paris
            GPGSIds.achievement_20, // Pekin
            GPGSIds.achievement_21, // Russia
            GPGSIds.achievement_22  // Berlin
        };

        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
                DontDestroyOnLoad(gameObject);
            }
            else
            {
                DestroyImmediate(gameObject);
            }
        }

        public void OpenAchievement(AchievementType type)
        {
            Report(achievementIds[(int) type]);
        }

        /// <summary>
        /// Called for a city the player has gone through; a city past Berlin opens nothing.
        /// </summary>
        public void OpenCityAchievement(City city)
        {
            int index = (int) city;
            if (index >= 0 && index < cityAchievementIds.Length)
            {
                Report(cityAchievementIds[index]);
            }
        }

        /// <summary>
        /// Reports the achievement as fully done; reporting one that is already open changes nothing.
        /// </summary>
        private void Report(string id)
        {
            Social.ReportProgress(id, 100.0, success =>
            {
                DebugControlled.Log("AchievementsSystem : " + id + (success ? " reported" : " was not reported"));
            });
        }
    }
}
