using System.Collections.Generic;
using RenriLia.Data;
using RenriLia.Data.Serializable;
using RenriLia.Game;
using UnityEngine;

namespace RenriLia.Services
{
    /// <summary>
    /// Persistent singleton that reports the game's AppMetrica events: one named event per method,
    /// with its values. Callers check DebugSettings.enableAppMetricaEvents first.
    /// </summary>
    [DisallowMultipleComponent]
    public class AppMetricaAnalyticsSystem : MonoBehaviour
    {
        public static AppMetricaAnalyticsSystem instance;

        /// <summary>
        /// Defeats on one level are reported in groups of this size: "0-4", "5-9" and so on.
        /// </summary>
        private const int insistencyGroupSize = 5;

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

        /// <summary>
        /// The item is named by the first type that applies: the bonus, the kind of lives, the
        /// super cat, or else the reward type itself (goldfish, fridge).
        /// </summary>
        public void SendBuyItemAppMetricaEvent(RewardType rewardType, BonusType bonusType = BonusType.None,
            LifeBuyType lifeBuyType = LifeBuyType.None, int count = 1, SuperCatType superCatType = SuperCatType.None)
        {
            string item = rewardType.ToString();
            if (bonusType != BonusType.None)
            {
                item = bonusType.ToString();
            }
            else if (lifeBuyType != LifeBuyType.None)
            {
                item = lifeBuyType.ToString();
            }
            else if (superCatType != SuperCatType.None)
            {
                item = superCatType.ToString();
            }

            Report("BuyItem", new Dictionary<string, object>
            {
                { "rewardType", rewardType.ToString() },
                { "item", item },
                { "count", count }
            });
        }

        public void SendStartLevelAppMetricaEvent(int levelIndex)
        {
            Report("StartLevel", new Dictionary<string, object> { { "level", levelIndex } });
        }

        public void SendVictoryAppMetricaEvent(int stars, int continuationCounter, int score, int stepsOrSecondsLeft)
        {
            Report("Victory", new Dictionary<string, object>
            {
                { "level", SerializeManager.levelIndex },
                { "stars", stars },
                { "continuations", continuationCounter },
                { "score", score },
                { "stepsOrSecondsLeft", stepsOrSecondsLeft }
            });
        }

        public void SendDefeatAppMetricaEvent(int stars, int continuationCounter, int score, int stepsOrSecondsLeft,
            float lastOrderFillPercent, int foodLeftCount)
        {
            Report("Defeat", new Dictionary<string, object>
            {
                { "level", SerializeManager.levelIndex },
                { "stars", stars },
                { "continuations", continuationCounter },
                { "score", score },
                { "stepsOrSecondsLeft", stepsOrSecondsLeft },
                { "lastOrderFillPercent", lastOrderFillPercent },
                { "foodLeftCount", foodLeftCount }
            });
        }

        /// <summary>
        /// stepsEndCount is how many times the steps have run out on this try, the first time
        /// included.
        /// </summary>
        public void SendStepsEndAppMetricaEvent(int stepsEndCount)
        {
            Report("StepsEnd", new Dictionary<string, object>
            {
                { "level", SerializeManager.levelIndex },
                { "stepsEndCount", stepsEndCount }
            });
        }

        /// <summary>
        /// Sent only for the level's first victory, before that victory is saved, with the defeats
        /// its history holds.
        /// </summary>
        public void SendCountOfDefeatsBeforeVictoryEvent(int levelIndex)
        {
            ProgressFile progressFile = Configurations.GetProgressFile();
            if (progressFile.ContainsHistory(levelIndex, true))
            {
                return;
            }

            Report("CountOfDefeatsBeforeVictory", new Dictionary<string, object>
            {
                { "level", levelIndex },
                { "defeats", progressFile.GetDefeatsCountForLevel(levelIndex) }
            });
        }

        /// <summary>
        /// One event for each purchase of extra steps or seconds on a level that has never been
        /// won, so the events of a level count its purchases before the first victory.
        /// </summary>
        public void SendCountOfBuyExtraStepsBeforeVictoryEvent(int levelIndex)
        {
            if (Configurations.GetProgressFile().ContainsHistory(levelIndex, true))
            {
                return;
            }

            Report("CountOfBuyExtraStepsBeforeVictory", new Dictionary<string, object> { { "level", levelIndex } });
        }

        /// <summary>
        /// Sent on a victory with the group of defeats the current level took. The highest group
        /// reached is kept in the PlayerPrefs keys "insistency" and "LastGroupInsistencyIndex".
        /// </summary>
        public void SendUserInsistencyEvent()
        {
            int groupIndex = SerializeManager.GetDefeatsCountForCurrentLevel() / insistencyGroupSize;
            string group = GetGroupName(groupIndex);

            if (groupIndex > PlayerPrefs.GetInt("LastGroupInsistencyIndex", 0))
            {
                PlayerPrefs.SetInt("LastGroupInsistencyIndex", groupIndex);
                PlayerPrefs.SetString("insistency", group);
            }

            Report("UserInsistency", new Dictionary<string, object>
            {
                { "level", SerializeManager.levelIndex },
                { "insistency", group },
                { "maxInsistency", PlayerPrefs.GetString("insistency", GetGroupName(0)) }
            });
        }

        /// <summary>
        /// Counts the rewarded ads watched in the PlayerPrefs key "WatchAds".
        /// </summary>
        public void SendAdWatchAppMetricaEvent()
        {
            int watchAds = PlayerPrefs.GetInt("WatchAds", 0) + 1;
            PlayerPrefs.SetInt("WatchAds", watchAds);

            Report("AdWatch", new Dictionary<string, object> { { "watchAds", watchAds } });
        }

        public void SendFirstPurchaseEvent(int count)
        {
            Report("FirstPurchase", new Dictionary<string, object> { { "count", count } });
        }

        public void SendRealMoneyPurchasesEvent(string item)
        {
            Report("RealMoneyPurchases", new Dictionary<string, object> { { "item", item } });
        }

        public void SendPickedExtraCatAbilityEvent(SuperCatType superCatType)
        {
            Report("PickedExtraCatAbility", new Dictionary<string, object>
            {
                { "level", SerializeManager.levelIndex },
                { "superCatType", superCatType.ToString() }
            });
        }

        public void SendUsingExtraCatAbilityEvent(SuperCatType superCatType)
        {
            Report("UsingExtraCatAbility", new Dictionary<string, object>
            {
                { "level", SerializeManager.levelIndex },
                { "superCatType", superCatType.ToString() }
            });
        }

        public void SendDailyTaskRewardAppMetricaEvent()
        {
            Report("DailyTaskReward", new Dictionary<string, object>());
        }

        public void SendLocalPromoIsExpiredEvent(string promoName)
        {
            Report("LocalPromoIsExpired", new Dictionary<string, object> { { "promoName", promoName } });
        }

        private static string GetGroupName(int groupIndex)
        {
            int from = groupIndex * insistencyGroupSize;
            return from + "-" + (from + insistencyGroupSize - 1);
        }

        private void Report(string eventName, Dictionary<string, object> parameters)
        {
            AppMetrica.Instance.ReportEvent(eventName, parameters);
        }
    }
}
