/*
 * Holds the promo offer described by Firebase Remote Config and exposes it through the same
 * IPromoSettings members as the local asset. GetFromRemote reads the promo type first and fills
 * the other values only when the type is known. AllConditionsIsTrue then checks the type, the time
 * window against NowDateTime set through SetDateTime, and the parsed content.
 */
using System;
using System.Collections.Generic;
using Firebase.RemoteConfig;
using UnityEngine;
using RenriLia.Game;
using RenriLia.Miscellaneous.DailyReward;

namespace RenriLia.Data.Promo
{
    public class PromoSettings : IPromoSettings
    {
        public string PromoName { get; set; }
        public PromoType TypeOfPromo { get; set; }
        public string StoreId { get; set; }

        public DateTime ExpireDateTime { get; set; }

        public List<DailyReward> Content { get; set; }
        public string ShortContentString { get; set; }

        public string Comment { get; set; }

        public int CostForIngamePromo { get; set; }

        public DateTime NowDateTime { get; set; }
        public DateTime StartDateTime { get; set; }
        public int Weight { get; set; }
        public bool IsDebug { get; set; }

        public bool AllConditionsIsTrue
        {
            get
            {
                // Unless SetDateTime has been called, NowDateTime stays at DateTime's default, so
                // only the start-before-expiry comparison limits the window.
                return TypeOfPromo != PromoType.None
                       && ExpireDateTime > StartDateTime
                       && ExpireDateTime > NowDateTime
                       && Content != null
                       && Content.Count > 0
                       && (TypeOfPromo != PromoType.InGamePromo || CostForIngamePromo >= 0);
            }
        }

 
        public void GetFromRemote()
        {
            TypeOfPromo = GetPromoTypeFromString(FirebaseRemoteConfig.GetValue("current_promo_type").StringValue);

            if (TypeOfPromo != PromoType.None)
            {
                PromoName = FirebaseRemoteConfig.GetValue("current_promo_name").StringValue;
                StoreId = FirebaseRemoteConfig.GetValue("current_promo_store_id").StringValue;
                // DateTime.Parse throws FormatException if a remote date string cannot be parsed
                // with the current culture.
                StartDateTime = DateTime.Parse(FirebaseRemoteConfig.GetValue("current_promo_start_dateTime").StringValue);
                ExpireDateTime = DateTime.Parse(FirebaseRemoteConfig.GetValue("current_promo_expire_dateTime").StringValue);
                ShortContentString = FirebaseRemoteConfig.GetValue("promo_kit_content").StringValue;
                // Content is rebuilt from the content string just read, so its suffixes follow the
                // same rules as local promos.
                CalculateContent();
                Comment = FirebaseRemoteConfig.GetValue("current_promo_comment").StringValue;
                CostForIngamePromo =
                    (int)FirebaseRemoteConfig.GetValue("current_inGamePromo_cost").LongValue;
                Weight = (int)FirebaseRemoteConfig.GetValue("current_promo_weight").LongValue;
                IsDebug = FirebaseRemoteConfig.GetValue("current_promo_is_debug").BooleanValue;
            }
        }

        public void CalculateContent()
        {
            Content = PromoExtensions.GetContentFromShortDescription(ShortContentString);
        }

        private PromoType GetPromoTypeFromString(string value)
        {
            // Matching ignores case, so "StorePromo" and "STOREPROMO" both give StorePromo. Any
            // other value turns the promo off through None.
            switch (value.ToLowerInvariant())
            {
                case "storepromo":
                    return PromoType.StorePromo;
                case "ingamepromo":
                    return PromoType.InGamePromo;
                default:
                    return PromoType.None;
            }
        }

        public void SetDateTime(DateTime dateTime)
        {
            NowDateTime = dateTime;
        }
    }
}
