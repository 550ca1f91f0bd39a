/*
 * Bundles the player's progress pieces into one serializable object: saved preferences, the
 * progress file, the daily reward, tutorial, daily task, super cat, promo and bonus records, and
 * total play time in seconds. Serializing this one object therefore captures all of them together.
 */
using RenriLia.Data.Promo;
using RenriLia.Game.Bonuses;
using RenriLia.Miscellaneous;
using RenriLia.Miscellaneous.DailyReward;
using RenriLia.Miscellaneous.DailyTasks;
using RenriLia.Miscellaneous.SuperCats;
using System;

namespace RenriLia.Data.Serializable
{
    [Serializable]
    public class FullProgress
    {
        public PlayerPrefsSerializable playerPrefs;
        public ProgressFile progressFile;
        public DailyRewardHistory dailyRewardHistory;
        public TutorCatHistory tutorCatHistory;
        public CatTapProgress catTapProgress;
        public StarCollectProgress starCollectProgress;
        public FirstAttemptProgress firstAttemptProgress;
        public SuperCatCatalog superCatCatalog;
        public int timePlayedInSeconds;
        public PromoHistory promoHistory;
        public BonusHistory bonusHistory;
    }
}
