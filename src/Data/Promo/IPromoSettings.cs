/*
 * Describes a promotion: its name, type, store id, reward list, short text, comment, in-game cost
 * and weight, all read-write. CalculateContent and SetDateTime act on it, and AllConditionsIsTrue
 * alone has no setter.
 */
using System;
using System.Collections.Generic;
using RenriLia.Game;
using RenriLia.Miscellaneous.DailyReward;

namespace RenriLia.Data.Promo
{
    public interface IPromoSettings
    {
        string PromoName { get; set; }
        PromoType TypeOfPromo { get; set; }
        string StoreId { get; set; }
        List<DailyReward> Content { get; set; }
        string ShortContentString { get; set; }
        string Comment { get; set; }
        int CostForIngamePromo { get; set; }
        int Weight { get; set; }

        void CalculateContent();
        void SetDateTime(DateTime dateTime);
        bool AllConditionsIsTrue { get; }
    }
}
