/*
 * Mirrors a fixed set of PlayerPrefs entries as public fields so the player's local state can be
 * handled as one object. AutoGet reads every key into its field and supplies a default for keys
 * that were never stored. SaveToLocal writes each field back under the same key. The two methods
 * must stay in step: a field added to one needs the same key, type and spelling in the other,
 * since several keys differ from their field names in letter case. The object keeps whatever
 * values it had until AutoGet is called.
 */
using UnityEngine;
using System;
using System.Globalization;

namespace RenriLia.Data.Serializable
{
    /// <summary>
    /// Flags such as infiniteLifesMode are kept as ints, and IsFirstPurchase as a string, because
    /// PlayerPrefs stores only ints, floats and strings.
    /// </summary>
    [System.Serializable]
    public class PlayerPrefsSerializable
    {
        public int CoinsCount;
        public int RenriLiaBonusCount;
        public int BombBonusCount;
        public int PawBonusCount;
        public int CityIndex;
        public int LifesCount;
        public int infiniteLifesMode;
        public int notFirstStart;
        /// <summary>
        /// Read with String.Empty as its default, so it stays empty until a value has been saved.
        /// </summary>
        public string lastLifesUpdateTime;
        public int VisitorsFedCount;
        public int BombUsedCount;
        public int currentSuperCat;
        public int BonusUsedCount;
        public int LastDailyTask;
        public int DailyTaskDayLength;
        public string DailyTaskLastFinishedDate;
        public int cheatsWereUsed;
        public int playerWasOnSuperCatScene;
        public int superCatCardTutorialWasSeen;
        public int hadRatedTheGame;
        public int SessionIndex;
        public int GoldfishTotalSpent;
        public int WatchAds;
        public string LastOnlineDate;
        public string BuyerType;
        public int LastGroupExtraStepsIndex;
        public int LastGroupBonusBuyIndex;
        public int LastGroupLifesBuyIndex;
        public int LastGroupInsistencyIndex;
        public string insistency;
        public int ContinuationsCounter;
        public int IsAutoSynchActive;
        public string IsFirstPurchase;
        public int GoldfishDenomination;
        public string BonusCityStartDateTime;
        public string BonusCityExpireDate;
        public int BonusCityIsFinished;

        /// <summary>
        /// Overwrites every field from PlayerPrefs, so a missing key yields the default given here,
        /// not the field's current value. Most defaults are 0; the exceptions include LifesCount at
        /// 5, LastDailyTask at -1, BuyerType "NotPaying", insistency "0-4" and IsFirstPurchase
        /// "false".
        /// </summary>
        public void AutoGet()
        {
            CoinsCount                    = PlayerPrefs.GetInt("CoinsCount", 0);
            RenriLiaBonusCount            = PlayerPrefs.GetInt("RenriLiaBonusCount", 0);
            BombBonusCount                = PlayerPrefs.GetInt("BombBonusCount", 0);
            PawBonusCount                 = PlayerPrefs.GetInt("PawBonusCount", 0);
            CityIndex                     = PlayerPrefs.GetInt("CityIndex", 0);
            LifesCount                    = PlayerPrefs.GetInt("LifesCount", 5);
            infiniteLifesMode             = PlayerPrefs.GetInt("infiniteLifesMode", 0);
            notFirstStart                 = PlayerPrefs.GetInt("notFirstStart", 0);
            lastLifesUpdateTime           = PlayerPrefs.GetString("lastLifesUpdateTime", String.Empty);
            VisitorsFedCount              = PlayerPrefs.GetInt("VisitorsFedCount", 0);
            BombUsedCount                 = PlayerPrefs.GetInt("BombUsedCount", 0);
            currentSuperCat               = PlayerPrefs.GetInt("currentSuperCat", 0);
            BonusUsedCount                = PlayerPrefs.GetInt("BonusUsedCount", 0);
            LastDailyTask                 = PlayerPrefs.GetInt("LastDailyTask", -1);
            DailyTaskDayLength            = PlayerPrefs.GetInt("DailyTaskDayLength", 0);
            // The fallback is today's date at midnight, formatted with the invariant culture as
            // month/day/year followed by 00:00:00.
            DailyTaskLastFinishedDate     = PlayerPrefs.GetString("DailyTaskLastFinishedDate", DateTime.Today.Date.ToString(CultureInfo.InvariantCulture));
            cheatsWereUsed                = PlayerPrefs.GetInt("cheatsWereUsed", 0);
            // These two keys start with a capital letter while their fields do not, and
            // SaveToLocal uses the same capitalised spelling; the two must stay identical.
            playerWasOnSuperCatScene      = PlayerPrefs.GetInt("PlayerWasOnSuperCatScene", 0);
            superCatCardTutorialWasSeen   = PlayerPrefs.GetInt("SuperCatCardTutorialWasSeen", 0);
            hadRatedTheGame               = PlayerPrefs.GetInt("hadRatedTheGame", 0);
            SessionIndex                  = PlayerPrefs.GetInt("SessionIndex", 0);
            GoldfishTotalSpent            = PlayerPrefs.GetInt("GoldfishTotalSpent", 0);
            WatchAds                      = PlayerPrefs.GetInt("WatchAds", 0);
            // The fallback is the current local time as year-month-day-hour-minute-second joined
            // by hyphens, so a player with no saved value gets the moment AutoGet runs. This
            // format differs from the other date strings, so each must be parsed with its own
            // pattern.
            LastOnlineDate                = PlayerPrefs.GetString("LastOnlineDate", DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss"));
            BuyerType                     = PlayerPrefs.GetString("BuyerType", "NotPaying");
            LastGroupExtraStepsIndex      = PlayerPrefs.GetInt("LastGroupExtraStepsIndex", 0);
            LastGroupBonusBuyIndex        = PlayerPrefs.GetInt("LastGroupBonusBuyIndex", 0);
            LastGroupLifesBuyIndex        = PlayerPrefs.GetInt("LastGroupLifesBuyIndex", 0);
            LastGroupInsistencyIndex      = PlayerPrefs.GetInt("LastGroupInsistencyIndex", 0);
            insistency                    = PlayerPrefs.GetString("insistency", "0-4");
            ContinuationsCounter          = PlayerPrefs.GetInt("ContinuationsCounter", 0);
            IsAutoSynchActive             = PlayerPrefs.GetInt("IsAutoSynchActive", 0);
            IsFirstPurchase               = PlayerPrefs.GetString("IsFirstPurchase", "false");
            GoldfishDenomination          = PlayerPrefs.GetInt("GoldfishDenomination", 0);
            // The fallback is day/month/year with a UTC offset. No culture is passed, so the
            // current culture supplies the separator written as '/'. The key begins with a
            // lowercase letter, unlike the field.
            BonusCityStartDateTime = PlayerPrefs.GetString("bonusCityStartDateTime", DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss zzz"));
            // DateTime.MinValue makes the fallback the earliest representable date, in the same
            // format as the start time.
            BonusCityExpireDate = PlayerPrefs.GetString("bonusCityExpireDate", DateTime.MinValue.ToString("dd/MM/yyyy HH:mm:ss zzz"));
            BonusCityIsFinished           = PlayerPrefs.GetInt("BonusCityIsFinished", 0);
        }

        /// <summary>
        /// Writes every field under the key AutoGet reads, overwriting what was stored. It only
        /// sets values and does not call PlayerPrefs.Save, so Unity writes them to disk when it
        /// next saves preferences, such as on a normal quit.
        /// </summary>
        public void SaveToLocal()
        {
            PlayerPrefs.SetInt("CoinsCount", CoinsCount);
            PlayerPrefs.SetInt("RenriLiaBonusCount", RenriLiaBonusCount);
            PlayerPrefs.SetInt("BombBonusCount", BombBonusCount);
            PlayerPrefs.SetInt("PawBonusCount", PawBonusCount);
            PlayerPrefs.SetInt("CityIndex", CityIndex);
            PlayerPrefs.SetInt("LifesCount", LifesCount);
            PlayerPrefs.SetInt("infiniteLifesMode", infiniteLifesMode);
            PlayerPrefs.SetInt("notFirstStart", notFirstStart);
            PlayerPrefs.SetString("lastLifesUpdateTime", lastLifesUpdateTime);
            PlayerPrefs.SetInt("VisitorsFedCount", VisitorsFedCount);
            PlayerPrefs.SetInt("BombUsedCount", BombUsedCount);
            PlayerPrefs.SetInt("currentSuperCat", currentSuperCat);
            PlayerPrefs.SetInt("BonusUsedCount", BonusUsedCount);
            PlayerPrefs.SetInt("LastDailyTask", LastDailyTask);
            PlayerPrefs.SetInt("DailyTaskDayLength", DailyTaskDayLength);
            PlayerPrefs.SetString("DailyTaskLastFinishedDate", DailyTaskLastFinishedDate);
            PlayerPrefs.SetInt("cheatsWereUsed", cheatsWereUsed);
            PlayerPrefs.SetInt("PlayerWasOnSuperCatScene", playerWasOnSuperCatScene);
            PlayerPrefs.SetInt("SuperCatCardTutorialWasSeen", superCatCardTutorialWasSeen);
            PlayerPrefs.SetInt("hadRatedTheGame", hadRatedTheGame);
            PlayerPrefs.SetInt("SessionIndex", SessionIndex);
            PlayerPrefs.SetInt("GoldfishTotalSpent", GoldfishTotalSpent);
            PlayerPrefs.SetInt("WatchAds", WatchAds);
            PlayerPrefs.SetString("LastOnlineDate", LastOnlineDate);
            PlayerPrefs.SetString("BuyerType", BuyerType);
            PlayerPrefs.SetInt("LastGroupExtraStepsIndex", LastGroupExtraStepsIndex);
            PlayerPrefs.SetInt("LastGroupBonusBuyIndex", LastGroupBonusBuyIndex);
            PlayerPrefs.SetInt("LastGroupLifesBuyIndex", LastGroupLifesBuyIndex);
            PlayerPrefs.SetInt("LastGroupInsistencyIndex", LastGroupInsistencyIndex);
            PlayerPrefs.SetString("insistency", insistency);
            PlayerPrefs.SetInt("ContinuationsCounter", ContinuationsCounter);
            PlayerPrefs.SetInt("IsAutoSynchActive", IsAutoSynchActive);
            PlayerPrefs.SetString("IsFirstPurchase", IsFirstPurchase);
            PlayerPrefs.SetInt("GoldfishDenomination", GoldfishDenomination);
            // Uses the same lowercase key spellings as AutoGet for the two bonus-city strings.
            PlayerPrefs.SetString("bonusCityStartDateTime", BonusCityStartDateTime);
            PlayerPrefs.SetString("bonusCityExpireDate", BonusCityExpireDate);
            PlayerPrefs.SetInt("BonusCityIsFinished", BonusCityIsFinished);
        }
    }
}
