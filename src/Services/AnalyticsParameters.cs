/*
 * Builds the Firebase Analytics parameter lists that describe game events such as finished levels,
 * purchases, bonus use and daily tasks. OpenParameter wraps a Firebase Parameter and also keeps
 * its name and a string copy of its value, so the same object can be sent to Firebase or printed.
 * Each single-parameter class creates one OpenParameter under a fixed key. Each multi-parameter
 * class combines those with a few of its own and returns them from ToArray in a fixed order.
 * GetEvent pairs an enum-derived event name with such an array, and ToStrings turns an array into
 * "name = value" text.
 */
using System.Collections.Generic;
using RenriLia.Game;
using RenriLia.Miscellaneous.DailyTasks;

namespace RenriLia.Services
{
    using Parameter = Firebase.Analytics.Parameter;
    using Firebase.Analytics;

    public class AnalyticsParameters
    {
        #region Repeated parameters

        /// <summary>
        /// Copies of Firebase's predefined names, so the builders below can use them alongside
        /// custom keys. LevelIndexParameter uses ParameterLevel, so every level index goes out
        /// under Firebase's standard level key rather than a custom one.
        /// </summary>
        public static string ParameterLevel = FirebaseAnalytics.ParameterLevel;
        public static string ParameterScore = FirebaseAnalytics.ParameterScore;
        public static string ParameterValue = FirebaseAnalytics.ParameterValue;
        public static string ParameterItemName = FirebaseAnalytics.ParameterItemName;
        public static string ParameterItemCategory = FirebaseAnalytics.ParameterItemCategory;
        public static string EventLevelUp = FirebaseAnalytics.EventLevelUp;
        /// <summary>
        /// A custom event name kept next to the predefined Firebase names.
        /// </summary>
        public static string LevelDefeat = "level_defeat";

        #endregion


        #region Main/common methods and classes

        /// <summary>
        /// Pairs a Firebase Parameter with a readable copy of its name and value. The Parameter is
        /// built once in the constructor, and the readable fields are set at the same time so the
        /// two always describe the same pair.
        /// </summary>
        public class OpenParameter
        {
            /// <summary>
            /// This is what reaches Firebase through the implicit conversion, while name and value
            /// serve only ToString, GetName and GetValue.
            /// </summary>
            private readonly Parameter thisParameter;
            private string name;
            private string value;


            public OpenParameter(string name, string value)
            {
                thisParameter = new Parameter(name, value);
                this.name = name;
                this.value = value;
            }

            /// <summary>
            /// Firebase receives the double itself. The stored text uses double.ToString(), which
            /// follows the current culture, so 1.5 may read "1,5".
            /// </summary>
            public OpenParameter(string name, double value)
            {
                thisParameter = new Parameter(name, value);
                this.name = name;
                this.value = value.ToString();
            }

            /// <summary>
            /// Also receives every int and bool-derived 1/0 passed by the classes below, because
            /// int converts implicitly to long and C# prefers that overload over double. For
            /// example, ("coinCount", 5) sends the integer 5 and stores "5".
            /// </summary>
            public OpenParameter(string name, long value)
            {
                thisParameter = new Parameter(name, value);
                this.name = name;
                this.value = value.ToString();
            }

            public override string ToString()
            {
                // For example, the name "cost" and the value 120 give "cost = 120".
                return string.Format("{0} = {1}", name, value);
            }

            public string GetName()
            {
                return name;
            }

            public string GetValue()
            {
                return value;
            }

            /// <summary>
            /// Lets a single OpenParameter be used wherever a Firebase Parameter is expected by
            /// handing back the wrapped instance. A null OpenParameter throws here because it is
            /// dereferenced. The conversion works element by element and does not turn an
            /// OpenParameter[] into a Parameter[].
            /// </summary>
            public static implicit operator Parameter(OpenParameter openParameter)
            {
                return openParameter.thisParameter;
            }
        }


        /// <summary>
        /// The event name is the enum member's name from ToString(). An undefined numeric value
        /// would give its digits instead. The parameters array is stored as given, without copying,
        /// and may be null.
        /// </summary>
        public static KeyValuePair<string, OpenParameter[]> GetEvent(AnalyticsEventType type, OpenParameter[] parameters)
        {
            string eventName = type.ToString();
            return new KeyValuePair<string, OpenParameter[]>(eventName, parameters);
        }

        /// <summary>
        /// Returns an empty array for null input. Null elements are skipped and the order is kept,
        /// so [a, null, b] gives two strings, a's first.
        /// </summary>
        public static string[] ToStrings(OpenParameter[] parameters)
        {
            if (parameters == null)
            {
                return new string[0];
            }

            List<string> strings = new List<string>();

            for (int i = 0; i < parameters.Length; i++)
            {
                if (parameters[i] != null)
                {

                    strings.Add(parameters[i].ToString());
                }
            }

            return strings.ToArray();
        }

        #endregion


        #region Multiple parameters

        /// <summary>
        /// The multi-parameter classes follow one pattern: all OpenParameters are built in the
        /// constructor, and ToArray returns a new array each call that holds those same instances
        /// in a fixed order.
        /// </summary>
        public class BonusUseParameter
        {
            private readonly OpenParameter levelIndex;
            private readonly OpenParameter bonusType;


            /// <summary>
            /// The bonus type is sent as its enum member name, and the level index under the
            /// standard level key.
            /// </summary>
            public BonusUseParameter(int levelIndex, BonusType bonusType)
            {
                this.levelIndex = new LevelIndexParameter(levelIndex).AsParameter();
                this.bonusType = new OpenParameter("bonusType", bonusType.ToString());
            }

            public OpenParameter[] ToArray()
            {
                return new[] { levelIndex, bonusType };
            }
        }


        /// <summary>
        /// Records two extra types used together on a level. The array order is level, then A, then
        /// B.
        /// </summary>
        public class CombineExtraParameter
        {
            private readonly OpenParameter levelIndex;
            private readonly OpenParameter extraTypeA;
            private readonly OpenParameter extraTypeB;


            public CombineExtraParameter(int levelIndex, ExtraMarkType extraTypeA, ExtraMarkType extraTypeB)
            {
                this.levelIndex = new LevelIndexParameter(levelIndex).AsParameter();
                this.extraTypeA = new OpenParameter("extraTypeA", extraTypeA.ToString());
                this.extraTypeB = new OpenParameter("extraTypeB", extraTypeB.ToString());
            }

            public OpenParameter[] ToArray()
            {
                return new[] { levelIndex, extraTypeA, extraTypeB };
            }
        }


        public class ExtraMarkInfoParameter
        {
            private readonly OpenParameter levelIndex;
            private readonly OpenParameter extraType;
            private readonly OpenParameter category;


            /// <summary>
            /// Reuses Firebase's standard item keys: the extra type's name is sent as the item
            /// name, and the category is always the literal "extraType".
            /// </summary>
            public ExtraMarkInfoParameter(int levelIndex, ExtraMarkType extraType)
            {
                this.levelIndex = new LevelIndexParameter(levelIndex).AsParameter();
                this.extraType = new OpenParameter(ParameterItemName, extraType.ToString());
                this.category = new OpenParameter(ParameterItemCategory, "extraType");
            }

            public OpenParameter[] ToArray()
            {
                return new[] { levelIndex, extraType, category };
            }
        }


        public class LevelCompletingInfoParameter
        {
            private readonly OpenParameter levelIndex;
            private readonly OpenParameter scoreCount;
            private readonly OpenParameter starCount;
            private readonly OpenParameter bonusesUsedCount;
            private readonly OpenParameter superCatType;
            private readonly OpenParameter isFirstPlaying;
            private readonly OpenParameter coinCount;


            /// <summary>
            /// The score goes under Firebase's standard score key, while the star and bonus counts
            /// use custom keys. isFirstPlaying is sent as 1 or 0, and the super cat type as its
            /// enum name.
            /// </summary>
            public LevelCompletingInfoParameter(int levelIndex, int scoreCount, int starCount, int bonusesUsedCount,
                SuperCatType superCatType, bool isFirstPlaying, int coinCount)
            {
                this.levelIndex = new LevelIndexParameter(levelIndex).AsParameter();
                this.scoreCount = new OpenParameter(ParameterScore, scoreCount);
                this.starCount = new OpenParameter("starCount", starCount);
                this.bonusesUsedCount = new OpenParameter("bonusesUsedCount", bonusesUsedCount);
                this.superCatType = new SuperCatParameter(superCatType).AsParameter();
                this.isFirstPlaying = new FirstPlayingParameter(isFirstPlaying).AsParameter();
                this.coinCount = new CoinCountParameter(coinCount).AsParameter();
            }

            public OpenParameter[] ToArray()
            {
                // Seven parameters in this order. Any reader that depends on position must follow
                // it.
                return new[] { levelIndex, scoreCount, starCount, bonusesUsedCount, superCatType, isFirstPlaying, coinCount };
            }
        }


        /// <summary>
        /// Its three keys, "cost", "count" and "coinCount", are the same ones the other purchase
        /// builders use, so their events share names.
        /// </summary>
        public class BuyLifesOrFishesParameter
        {
            private readonly OpenParameter cost;
            private readonly OpenParameter count;
            private readonly OpenParameter coinCount;


            public BuyLifesOrFishesParameter(int cost, int count, int coinCount)
            {
                this.cost = new CostParameter(cost).AsParameter();
                this.count = new CountParameter(count).AsParameter();
                this.coinCount = new CoinCountParameter(coinCount).AsParameter();
            }

            public OpenParameter[] ToArray()
            {
                return new[] { cost, count, coinCount };
            }
        }


        public class StartCompletedLevelParameter
        {
            private readonly OpenParameter levelIndex;
            private readonly OpenParameter lastOpenedLevelIndex;


            /// <summary>
            /// Only the current level uses the standard level key, and the last opened level index
            /// goes under a custom key.
            /// </summary>
            public StartCompletedLevelParameter(int levelIndex, int lastOpenedLevelIndex)
            {
                this.levelIndex = new LevelIndexParameter(levelIndex).AsParameter();
                this.lastOpenedLevelIndex = new OpenParameter("lastOpenedLevelIndex", lastOpenedLevelIndex);
            }

            public OpenParameter[] ToArray()
            {
                return new[] { levelIndex, lastOpenedLevelIndex };
            }
        }



        #endregion


        #region Single parameters

        /// <summary>
        /// Wraps an int reward id under "rewardID". DoubleRewardAdParameters reuses it so both
        /// events use the same key.
        /// </summary>
        public class DailyRewardIDParameter
        {
            private readonly OpenParameter rewardID;


            public DailyRewardIDParameter(int rewardID)
            {
                this.rewardID = new OpenParameter("rewardID", rewardID);
            }


            public OpenParameter AsParameter()
            {
                return rewardID;
            }
        }


        /// <summary>
        /// Shared by every builder that reports a coin count, so that key is spelled in one place.
        /// </summary>
        public class CoinCountParameter
        {
            private readonly OpenParameter coinCount;


            public CoinCountParameter(int coinCount)
            {
                this.coinCount = new OpenParameter("coinCount", coinCount);
            }


            public OpenParameter AsParameter()
            {
                return coinCount;
            }
        }


        public class FirstPlayingParameter
        {
            private readonly OpenParameter isFirstPlaying;


            public FirstPlayingParameter(bool isFirstPlaying)
            {
                // The bool becomes the integer 1 or 0. For example, true is sent as 1 and printed
                // as "1".
                this.isFirstPlaying = new OpenParameter("isFirstPlaying", isFirstPlaying ? 1 : 0);
            }


            public OpenParameter AsParameter()
            {
                return isFirstPlaying;
            }
        }


        public class DoubleRewardAdParameters
        {
            private readonly OpenParameter rewardID;
            private readonly OpenParameter rewardType;
            private readonly OpenParameter rewardCount;


            /// <summary>
            /// rewardType is passed through unchanged as a string, and rewardCount is sent as an
            /// integer under "rewardCount".
            /// </summary>
            public DoubleRewardAdParameters(int rewardID, string rewardType, int rewardCount)
            {
                this.rewardID = new DailyRewardIDParameter(rewardID).AsParameter();
                this.rewardType = new OpenParameter("rewardType", rewardType);
                this.rewardCount = new OpenParameter("rewardCount", rewardCount);
            }

            public OpenParameter[] ToArray()
            {
                return new[] { rewardID, rewardType, rewardCount };
            }
        }


        /// <summary>
        /// The "cost" key for the purchase and continue builders.
        /// </summary>
        public class CostParameter
        {
            private readonly OpenParameter cost;


            public CostParameter(int cost)
            {
                this.cost = new OpenParameter("cost", cost);
            }


            public OpenParameter AsParameter()
            {
                return cost;
            }
        }


        /// <summary>
        /// The "count" key for purchases of bonuses, fishes and lives.
        /// </summary>
        public class CountParameter
        {
            private readonly OpenParameter count;


            public CountParameter(int count)
            {
                this.count = new OpenParameter("count", count);
            }


            public OpenParameter AsParameter()
            {
                return count;
            }
        }


        public class BuyBonusesParameter
        {
            private readonly OpenParameter cost;
            private readonly OpenParameter bonusType;
            private readonly OpenParameter count;
            private readonly OpenParameter boughtOnLevel;
            private readonly OpenParameter levelIndex;
            private readonly OpenParameter coinCount;


            /// <summary>
            /// Six parameters. boughtOnLevel becomes 1 or 0 like isFirstPlaying, and levelIndex
            /// goes under the standard level key.
            /// </summary>
            public BuyBonusesParameter(int cost, BonusType bonusType, int count, bool boughtOnLevel, int levelIndex,
                int coinCount)
            {
                this.cost = new CostParameter(cost).AsParameter();
                this.bonusType = new OpenParameter("bonusType", bonusType.ToString());
                this.count = new CountParameter(count).AsParameter();
                this.boughtOnLevel = new OpenParameter("boughtOnLevel", boughtOnLevel ? 1 : 0);
                this.levelIndex = new LevelIndexParameter(levelIndex).AsParameter();
                this.coinCount = new CoinCountParameter(coinCount).AsParameter();
            }


            public OpenParameter[] ToArray()
            {
                return new[] { cost, bonusType, count, boughtOnLevel, levelIndex, coinCount };
            }
        }


        public class BuySuperCatParameter
        {
            private readonly OpenParameter cost;
            /// <summary>
            /// Holds the wrapper instead of its OpenParameter. Because AsParameter always returns
            /// the same instance, ToArray gives the same result as storing the OpenParameter
            /// directly.
            /// </summary>
            private readonly SuperCatParameter superCatType;
            private readonly OpenParameter coinCount;

            public BuySuperCatParameter(int cost, SuperCatType catType, int coinCount)
            {
                this.cost = new CostParameter(cost).AsParameter();
                this.superCatType = new SuperCatParameter(catType);
                this.coinCount = new CoinCountParameter(coinCount).AsParameter();
            }

            public OpenParameter[] ToArray()
            {
                return new[] { cost, superCatType.AsParameter(), coinCount };
            }
        }


        public class BuyFishesParameter
        {
            private readonly OpenParameter count;
            private readonly OpenParameter boughtOnLevel;
            private readonly OpenParameter levelIndex;
            private readonly OpenParameter coinCount;


            /// <summary>
            /// Like BuyBonusesParameter but without cost or bonus type. Its array order is count,
            /// boughtOnLevel, levelIndex, coinCount.
            /// </summary>
            public BuyFishesParameter(int count, bool boughtOnLevel, int levelIndex, int coinCount)
            {
                this.count = new CountParameter(count).AsParameter();
                this.boughtOnLevel = new OpenParameter("boughtOnLevel", boughtOnLevel ? 1 : 0);
                this.levelIndex = new LevelIndexParameter(levelIndex).AsParameter();
                this.coinCount = new CoinCountParameter(coinCount).AsParameter();
            }


            public OpenParameter[] ToArray()
            {
                return new[] { count, boughtOnLevel, levelIndex, coinCount };
            }
        }


        public class ContinueLevelParameter
        {
            private readonly OpenParameter cost;
            private readonly OpenParameter bonusType;
            private readonly OpenParameter levelIndex;
            private readonly OpenParameter continuationCounter;
            private readonly OpenParameter coinCount;


            /// <summary>
            /// continuationCounter is sent as a plain integer under its own key. The other four
            /// fields come from the shared single-parameter builders or an enum name.
            /// </summary>
            public ContinueLevelParameter(int cost, BonusType bonusType, int levelIndex, int continuationCounter, int coinCount)
            {
                this.cost = new CostParameter(cost).AsParameter();
                this.bonusType = new OpenParameter("bonusType", bonusType.ToString());
                this.levelIndex = new LevelIndexParameter(levelIndex).AsParameter();
                this.continuationCounter = new OpenParameter("continuationCounter", continuationCounter);
                this.coinCount = new CoinCountParameter(coinCount).AsParameter();
            }


            public OpenParameter[] ToArray()
            {
                return new[] { cost, bonusType, levelIndex, continuationCounter, coinCount };
            }
        }


        public class UseSuperCatParameter
        {
            private readonly OpenParameter levelIndex;
            private readonly SuperCatParameter superCatType;


            /// <summary>
            /// The array order is level first, then the super cat type.
            /// </summary>
            public UseSuperCatParameter(int levelIndex, SuperCatType superCatType)
            {
                this.levelIndex = new LevelIndexParameter(levelIndex).AsParameter();
                this.superCatType = new SuperCatParameter(superCatType);
            }


            public OpenParameter[] ToArray()
            {
                return new[] { levelIndex, superCatType.AsParameter() };
            }
        }


        public class SuperCatParameter
        {
            private readonly OpenParameter superCatType;


            /// <summary>
            /// The super cat type is sent as its enum member name under "superCatType".
            /// LevelCompletingInfoParameter, BuySuperCatParameter and UseSuperCatParameter all
            /// reuse it.
            /// </summary>
            public SuperCatParameter(SuperCatType superCatType)
            {
                this.superCatType = new OpenParameter("superCatType", superCatType.ToString());
            }


            public OpenParameter AsParameter()
            {
                return superCatType;
            }
        }


        public class LevelIndexParameter
        {
            private readonly OpenParameter levelIndex;


            public LevelIndexParameter(int levelIndex)
            {
                // Every builder that reports a level index goes through this class, so they all
                // share Firebase's standard level key.
                this.levelIndex = new OpenParameter(ParameterLevel, levelIndex);
            }


            public OpenParameter AsParameter()
            {
                return levelIndex;
            }
        }


        public class ExtraTypeParameter
        {
            private readonly OpenParameter extraType;


            /// <summary>
            /// Sends the extra type under the custom key "extraType". ExtraMarkInfoParameter
            /// instead sends it as the item name and uses "extraType" only as the category value.
            /// </summary>
            public ExtraTypeParameter(ExtraMarkType extraType)
            {
                this.extraType = new OpenParameter("extraType", extraType.ToString());
            }


            public OpenParameter AsParameter()
            {
                return extraType;
            }
        }


        public class DailyTaskTypeParameter
        {
            private readonly OpenParameter dailyTaskType;


            /// <summary>
            /// Maps the task's runtime type to a fixed label and falls back to "undefined". A null
            /// task fails every "is" test and so also gets "undefined".
            /// </summary>
            public DailyTaskTypeParameter(DailyTask dailyTask)
            {
                string typeName = "undefined";

                // The checks are separate ifs, not else-if, so if one task class derived from
                // another listed class, the last matching check would decide the label.
                if (dailyTask is StarCollectDailyTask)
                {
                    typeName = "starCollect";
                }

                if (dailyTask is FirstAttemptDailyTask)
                {
                    typeName = "firstAttempt";
                }

                if (dailyTask is CatTapDailyTask)
                {
                    typeName = "catTap";
                }

                this.dailyTaskType = new OpenParameter("dailyTaskType", typeName);
            }


            public OpenParameter AsParameter()
            {
                return dailyTaskType;
            }
        }


        public class LongComboParameters
        {
            private readonly OpenParameter levelIndex;
            private readonly OpenParameter comboMultiplier;


            /// <summary>
            /// Both values are sent as integers. The multiplier uses the custom key
            /// "comboMultiplier".
            /// </summary>
            public LongComboParameters(int levelIndex, int comboMultiplier)
            {
                this.levelIndex = new LevelIndexParameter(levelIndex).AsParameter();
                this.comboMultiplier = new OpenParameter("comboMultiplier", comboMultiplier);
            }

            public OpenParameter[] ToArray()
            {
                return new[] { levelIndex, comboMultiplier };
            }
        }


        public class CityParameter
        {
            private readonly OpenParameter city;


            /// <summary>
            /// The City value is sent as its enum member name under "city", despite the constructor
            /// argument's name.
            /// </summary>
            public CityParameter(City cityIndex)
            {
                this.city = new OpenParameter("city", cityIndex.ToString());
            }


            public OpenParameter AsParameter()
            {
                return city;
            }
        }


        public class TutorialIndexParameter
        {
            private readonly OpenParameter tutorialIndex;


            /// <summary>
            /// Wraps the tutorial index as an integer under "tutorialIndex".
            /// </summary>
            public TutorialIndexParameter(int tutorialIndex)
            {
                this.tutorialIndex = new OpenParameter("tutorialIndex", tutorialIndex);
            }


            public OpenParameter AsParameter()
            {
                return tutorialIndex;
            }
        }


        public class QuitFromPlayingLevelParameters
        {
            private readonly OpenParameter levelIndex;
            private readonly OpenParameter isFirstPlaying;


            /// <summary>
            /// Reuses the shared level and first-playing builders, so isFirstPlaying is sent as 1
            /// or 0 here too.
            /// </summary>
            public QuitFromPlayingLevelParameters(int levelIndex, bool isFirstPlaying)
            {
                this.levelIndex = new LevelIndexParameter(levelIndex).AsParameter();
                this.isFirstPlaying = new FirstPlayingParameter(isFirstPlaying).AsParameter();
            }

            public OpenParameter[] ToArray()
            {
                return new[] { levelIndex, isFirstPlaying };
            }
        }

        #endregion
    }
}
