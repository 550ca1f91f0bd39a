/*
 * Serializable snapshot of a local promo's name, finish date string, used-or-expired flag and
 * active flag, copied field by field from LocalPromoSettings in the constructor.
 */
using System;
using RenriLia.Game.Bonuses;
using RenriLia.Miscellaneous.DailyReward;
using UnityEngine;

namespace RenriLia.Data.Serializable
{
    [Serializable]
    public class LocalPromoContainer
    {
        public string PromoName;
        /// <summary>
        /// Kept as text; nothing here parses or validates it.
        /// </summary>
        public string FinishDateTimeString;
        public bool IsUsedOrExpired;
        public bool IsActive;

        public LocalPromoContainer(LocalPromoSettings localPromoSetting)
        {
            this.PromoName = localPromoSetting.PromoName;
            this.FinishDateTimeString = localPromoSetting.FinishDateTimeString;
            this.IsUsedOrExpired = localPromoSetting.IsUsedOrExpired;
            this.IsActive = localPromoSetting.IsActive;
        }
    }
}
