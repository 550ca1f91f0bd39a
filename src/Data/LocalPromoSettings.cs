/*
 * Describes one locally configured promo offer as an editable asset and decides whether the
 * current player may see it. AllConditionsIsTrue runs a chain of checks against PlayerPrefs
 * counters, SerializeManager level progress, AB test membership and the clock, stopping at the
 * first that fails. The expiry window is measured from NowDateTime, so SetDateTime must be called
 * before IsNotExpire or GetFinishDateTime. FinishDateTimeString, IsUsedOrExpired and IsActive are
 * the per-player state: they are restored from a saved container, passed to
 * PromoManager.SaveToHistory when they change, and cleared by the context-menu reset.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using RenriLia.Data.Promo;
using RenriLia.Game;
using RenriLia.Miscellaneous.DailyReward;
using RenriLia.Services;
using UnityEngine;

namespace RenriLia.Data
{
    [CreateAssetMenu(menuName = "Game Settings/Local promo configuration")]
    public class LocalPromoSettings : ScriptableObject, Data.Promo.IPromoSettings
    {
        #region BASE SETTINGS
        /// <summary>
        /// Compared by its enum name with the "BuyerType" PlayerPrefs string in IsRightBuyerType,
        /// so renaming a member changes which players match.
        /// </summary>
        public enum BuyerType
        {
            All,
            Paying,
            NotPaying
        }

        [Tooltip("Название акции (строка англ. символов), для сохранения истории")] [SerializeField]
        private string promoName;

        [Space] [Tooltip(
             "Сколько минут минимум игрок должен провести в игре, чтобы эта акция включилась.")]
        public int MinIngameTime;

        [Tooltip(
             "Сколько минут максимум игрок должен провести в игре, чтобы эта акция включилась.")]
        public int MaxIngameTime;

        [Space] [Tooltip(
             "Сколько сессий игрок минимум должен играть, чтобы эта акция включилась.")]
        public int MinSessionCount;

        [Tooltip(
             "Сколько сессий игрок максимум должен играть, чтобы эта акция включилась.")]
        public int MaxSessionCount;

        [Space] [Tooltip(
             "Какой уровень должен быть открыт у игрока, чтобы эта акция включилась.")]
        public int MinOpenedLevel;

        [Tooltip(
             "Какой уровень должен быть пока что закрыт у игрока, чтобы эта акция включилась.")]
        public int ClosedLevel;

        [Tooltip(
             "Сколько раз игрок должен проиграть на одном и том же уровне, чтобы эта акция включилась.")]
        public int DefeatsCountForLevel;

        /// <summary>
        /// The range caps the window at 5940 minutes (99 hours). GetFinishDateTime adds it to
        /// NowDateTime the first time the finish moment is computed.
        /// </summary>
        [Range(0, 99 * 60)] [Space]
        [Tooltip(
             "Время истечения акции в минутах (не больше 99 часов).")]
        public int ExpireMinuteTime;

        [Tooltip(
             "Дата, которая должна наступить чтобы эта акция включилась (в ScriptableObject в виде строки вида \"yyyy,MM,dd,hh,mm,ss\").")]
        public string MinStartDateTime;

        [Space] [Tooltip("Вес акции")] [SerializeField]
        private int weight;

        [Space]
        [Tooltip(
             "акция у которой этот параметр true при первом заходе на карту и срабатывании условий - сразу открывает панель покупки перед игроком, если он отказался, то все, акция исчезает навсегда")]
        public bool IsForcedOpen;

        [Tooltip(
             "Сколько дней игрока не должно быть в игре, чтобы эта акция включилась.")]
        public int NotIngameDays;

        [Space] [Tooltip(
             "Локализационный идентификатор заголовка акции (показывается в качестве заголовка панели покупки промо предложения)")]
        [SerializeField]
        private string commentLocId;

        [Tooltip("Кому будет показываться данная акция")]
        public BuyerType ViewToBuyerType = BuyerType.All;

        [Tooltip(
             "Строка, описывающая содержание набора в краткой форме, по типу (100gf+10bb+10bp+10bca)")]
        [SerializeField]
        private string shortContentString;

        [Tooltip("Тип акции")] [SerializeField]
        private PromoType typeOfPromo = PromoType.None;

        [Tooltip("ID продукта (только для магазинных акций)")] [SerializeField]
        private string storeId = null;

        [Tooltip("Стоимость промо набора в рыбках (только для внутриигровых акций)")] [SerializeField]
        private int costForIngamePromo = 0;

        [Tooltip(
             "Если данная строчка не пустая - локальная акция будет работать только если игрок попадает в группу AB тестирования с данным названием")]
        [SerializeField]
        private string ABTestGroup;

        /// <summary>
        /// Not meant for the inspector. SetDateTime fills it, and it is the reference moment for
        /// both computing and checking expiry; left unset it stays at DateTime's default.
        /// </summary>
        [HideInInspector] public DateTime NowDateTime;


        /// <summary>
        /// The fields below change at run time and are copied to and from the saved container, not
        /// set by hand.
        /// </summary>
        [Space] [Header("Динамические параметры, не требуют настройки")]
        public string FinishDateTimeString;

        /// <summary>
        /// Deactivate sets IsUsedOrExpired and clears IsActive. IsNotExpire only tests the time
        /// window while IsActive is true.
        /// </summary>
        public bool IsUsedOrExpired = false, IsActive;

        /// <summary>
        /// The defaults leave the upper bounds unlimited and set the start date to
        /// DateTime.MinValue. That date is written as six comma-separated fields, the same form
        /// GetConvertedDateTime reads back, so DateIsStarted passes unless a designer sets a later
        /// date.
        /// </summary>
        public LocalPromoSettings()
        {
            MaxIngameTime = int.MaxValue;
            MaxSessionCount = int.MaxValue;
            MinOpenedLevel = 1;
            ClosedLevel = int.MaxValue;
            DateTime minDateTime = DateTime.MinValue;
            MinStartDateTime = minDateTime.ToString("yyyy,MM,dd,hh,mm,ss");
            shortContentString = string.Empty;
            ABTestGroup = string.Empty;
        }
        #endregion


        #region PUBLIC METHODS

        public string PromoName
        {
            get { return promoName; }
            set { promoName = value; }
        }

        public int Weight
        {
            get { return weight; }
            set { weight = value; }
        }

        public string Comment
        {
            get { return commentLocId; }
            set { commentLocId = value; }
        }

        public string ShortContentString
        {
            get { return shortContentString; }
            set { shortContentString = value; }
        }

        public PromoType TypeOfPromo
        {
            get { return typeOfPromo; }
            set { typeOfPromo = value; }
        }

        public string StoreId
        {
            get { return storeId; }
            set { storeId = value; }
        }

        public int CostForIngamePromo
        {
            get { return costForIngamePromo; }
            set { costForIngamePromo = value; }
        }

        public List<DailyReward> Content { get; set; }


        /// <summary>
        /// Splits the string on splitSymbol and expects exactly six integers: year, month, day,
        /// hour, minute and second. An empty string, the wrong field count or any non-integer field
        /// returns DateTime.MinValue, which DateIsStarted reads as already started.
        /// </summary>
        public DateTime GetConvertedDateTime(string startDateTime, char splitSymbol = ',')
        {
            if (string.IsNullOrEmpty(startDateTime) || startDateTime == String.Empty)
            {
                return DateTime.MinValue;
            }
            var samples = startDateTime.Split(splitSymbol);
            if (samples.Length != 6)
            {
                return DateTime.MinValue;
            }
            int year, month, day, hour, minute, second;
            if (int.TryParse(samples[0], out year)
                && int.TryParse(samples[1], out month)
                && int.TryParse(samples[2], out day)
                && int.TryParse(samples[3], out hour)
                && int.TryParse(samples[4], out minute)
                && int.TryParse(samples[5], out second))
            {
                // Integers that parse but are out of range, such as month 13, make the DateTime
                // constructor throw ArgumentOutOfRangeException instead of falling back to
                // MinValue.
                return new DateTime(year, month, day, hour, minute, second);
            }
            else
            {
                return DateTime.MinValue;
            }
        }

        public bool AllConditionsIsTrue
        {
            get
            {
                // Because && short-circuits, the order matters. AllFieldsIsNotEmpty rebuilds
                // Content before anything else, and IsNotExpire, which can deactivate and save the
                // promo, only runs for a well-formed promo the player's buyer type and AB group
                // allow.
                return AllFieldsIsNotEmpty()
                       && ABGroupIsValidOrEmpty()
                       && IsRightBuyerType()
                       && IsNotExpire()
                       && IsPlayedMinTime()
                       && IsNotPlayedMaxTime()
                       && IsPlayedMinSessions()
                       && IsNotPlayedMaxSessions()
                       && IsOpenedMinLevel()
                       && IsClosedLevel()
                       && IsHaveDefeatsCount()
                       && DateIsStarted()
                       && IsEnoughOfflineDays();
            }
        }

        public void CalculateContent()
        {
            Content = PromoExtensions.GetContentFromShortDescription(ShortContentString);
        }

        public void SetDateTime(DateTime dateTime)
        {
            NowDateTime = dateTime;
        }
        #endregion

        #region PRIVATE METHODS

        /// <summary>
        /// Recomputes Content from ShortContentString on every check, so the content list always
        /// follows the string. A malformed number in the string throws from int.Parse.
        /// </summary>
        private bool AllFieldsIsNotEmpty()
        {
            CalculateContent();
            // A store id is required only for StorePromo, and a non-negative cost only for
            // InGamePromo.
            return PromoName != string.Empty
                   && Comment != string.Empty
                   && TypeOfPromo != PromoType.None
                   && Content != null
                   && Content.Count > 0
                   && (StoreId != string.Empty || TypeOfPromo != PromoType.StorePromo)
                   && (TypeOfPromo != PromoType.InGamePromo || CostForIngamePromo >= 0);
        }

        private bool ABGroupIsValidOrEmpty()
        {
            // An empty group name means no AB restriction; otherwise the ABTestSystem singleton
            // decides.
            return ABTestGroup.Length == 0 || ABTestSystem.instance.UserInGroup(ABTestGroup);
        }

        private bool IsRightBuyerType()
        {
            if (ViewToBuyerType == BuyerType.All)
            {
                return true;
            }
            // A missing "BuyerType" key yields an empty string, so only BuyerType.All promos pass
            // for such a player.
            return ViewToBuyerType.ToString() == PlayerPrefs.GetString("BuyerType");
        }

        private bool IsPlayedMinTime()
        {
            // Stored seconds are turned into whole minutes by integer division. For example, 119
            // seconds counts as 1 minute, so MinIngameTime 2 fails.
            return MinIngameTime <= PlayerPrefs.GetInt("timePlayedInSeconds") / 60;
        }

        private bool IsNotPlayedMaxTime()
        {
            return MaxIngameTime >= PlayerPrefs.GetInt("timePlayedInSeconds") / 60;
        }

        private bool IsPlayedMinSessions()
        {
            // Both session bounds are inclusive. The defaults of 0 and int.MaxValue let any
            // session index through.
            return MinSessionCount <= PlayerPrefs.GetInt("SessionIndex");
        }

        private bool IsNotPlayedMaxSessions()
        {
            return MaxSessionCount >= PlayerPrefs.GetInt("SessionIndex");
        }

        private bool IsOpenedMinLevel()
        {
            return MinOpenedLevel <= SerializeManager.GetLastOpenedIndex();
        }

        private bool IsClosedLevel()
        {
            // Requires level ClosedLevel to still be locked. If the last opened index is 5,
            // ClosedLevel 6 passes and ClosedLevel 5 fails.
            return ClosedLevel >= SerializeManager.GetLastOpenedIndex() + 1;
        }

        private bool IsHaveDefeatsCount()
        {
            return DefeatsCountForLevel <= PlayerPrefs.GetInt("MaxDefeatsCountOnOneLevel");
        }

        private bool DateIsStarted()
        {
            // Uses the real clock rather than NowDateTime, unlike the expiry check.
            return DateTime.Now >= GetConvertedDateTime(MinStartDateTime);
        }

        private bool IsEnoughOfflineDays()
        {
            // The stored date uses '-' separators. When the key is missing, the current time is
            // the fallback, so elapsed time is about zero and only NotIngameDays 0 passes.
            DateTime lastSettedDateTime = GetConvertedDateTime(
                PlayerPrefs.GetString("LastOnlineDate", DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss")), '-');

            // TotalDays is fractional. After 36 hours away the value is 1.5, so NotIngameDays 1
            // passes and 2 fails.
            double hoursSinceUse = (DateTime.Now - lastSettedDateTime).TotalDays;

            return NotIngameDays <= hoursSinceUse;
        }

        public bool IsNotExpire()
        {
            // A promo that is not active never counts as expired here. An active one expires once
            // its finish moment is at or before NowDateTime.
            bool isActive = !IsActive || GetFinishDateTime() > NowDateTime;
            if (!isActive)
            {
                Deactivate();
            }
            return isActive;
        }

        /// <summary>
        /// Marks the promo as spent and passes it to PromoManager.SaveToHistory so the state is
        /// kept.
        /// </summary>
        public void Deactivate()
        {
            IsUsedOrExpired = true;
            IsActive = false;
            PromoManager.SaveToHistory(this);
        }

        /// <summary>
        /// The first call with no parsable stored finish fixes the window at NowDateTime plus
        /// ExpireMinuteTime. It stores that moment in invariant culture and saves it, so later
        /// calls reuse it. For example, 90 minutes from 10:00 gives 11:30.
        /// </summary>
        public DateTime GetFinishDateTime()
        {
            DateTime finishDateTime = NowDateTime;
            bool canParse = DateTime.TryParse(FinishDateTimeString, CultureInfo.InvariantCulture, DateTimeStyles.None, out finishDateTime);
            if (!canParse)
            {
                finishDateTime = NowDateTime.AddMinutes(ExpireMinuteTime);
                FinishDateTimeString = finishDateTime.ToString(CultureInfo.InvariantCulture);
                PromoManager.SaveToHistory(this);
            }
            return finishDateTime;
        }

        #endregion

        #region DEBUG

        /// <summary>
        /// Clearing FinishDateTimeString makes the next GetFinishDateTime open a fresh window from
        /// the then-current NowDateTime.
        /// </summary>
        [ContextMenu("Reset Dynamic Parameters")]
        public void ResetDynamicParameters()
        {
            IsActive = false;
            IsUsedOrExpired = false;
            FinishDateTimeString = string.Empty;
        }
        #endregion


        #region Serializable Container

        /// <summary>
        /// Restores only the three per-player fields; all configured conditions keep their asset
        /// values.
        /// </summary>
        public void SetDynamicVariablesFromContainer(Serializable.LocalPromoContainer containter)
        {
            FinishDateTimeString = containter.FinishDateTimeString;
            IsUsedOrExpired = containter.IsUsedOrExpired;
            IsActive = containter.IsActive;
        }
        #endregion
    }
}
