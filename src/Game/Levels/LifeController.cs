/*
 * Keeps a player's life count with timed regeneration and an infinite-lives mode, all held in
 * static state that any caller can reach and all persisted in PlayerPrefs. The first read of
 * LifesCount or lifesMaximum loads that state lazily; Awake copies inspector settings into the
 * statics, reloads, and runs CheckingForRestore. CheckingForRestore adds one life for each full
 * restore interval since lastLifesUpdateTime and moves that time forward by the same amount.
 * Decrement restarts the clock when the count first drops below full, and a coin purchase refills
 * every life. Infinite mode stops spending lives and switches itself off after two hours.
 */
using System;
using System.Globalization;
using RenriLia.Data;
using RenriLia.Data.Serializable;
using RenriLia.Debug;
using RenriLia.Interface;
using RenriLia.Services;
using static RenriLia.Services.AnalyticsParameters;
using RenriLia.Sounds;
using Firebase.Analytics;
using UnityEngine;

namespace RenriLia.Game.Levels
{
    public class LifeController : MonoBehaviour
    {
        /// <summary>
        /// Raised on every assignment to LifesCount, including assignments made while loading and
        /// assignments that leave the value unchanged.
        /// </summary>
        public static event LifesChanged OnLifesChanged;
        public delegate void LifesChanged();

        private GameObject restoreLifesPanel;

        [SerializeField] private DeltaTimeText TimerText;
        /// <summary>
        /// Copied into the static minutesToRestore in Awake; until then the static default of 30
        /// applies.
        /// </summary>
        [SerializeField] private int MinutesToRestore = 30;
        public ConsumableItemSettings lifeRestoreItem;
        public static int costToRestoreAllLifes;
        private static int _lifesCount;
        /// <summary>
        /// Start of the current regeneration interval, in local time; replaced by the stored value
        /// whenever state is loaded or restore is checked.
        /// </summary>
        public static DateTime lastLifesUpdateTime = DateTime.Now;
        public static TimeSpan DeltaTime;
        private static DeltaTimeText timerText;
        private static bool infiniteMode = false;
        private static int _lifesMaximum;
        public static int minutesToRestore = 30;
        /// <summary>
        /// Set at the very start of LoadDataFromPlayerPrefs so that the getters the load itself
        /// calls do not start the load again.
        /// </summary>
        private static bool wasInitialized;

        public static bool InfiniteMode => infiniteMode;

        /// <summary>
        /// Lifes Count
        /// </summary>
        public static int LifesCount
        {
            // Loads lazily, so static callers get stored values even before any LifeController has
            // run Awake.
            get
            {
                if (!wasInitialized)
                {
                    LoadDataFromPlayerPrefs();
                }
                return _lifesCount;
            }
            set
            {
                // Does not persist the value; each caller that changes lives writes PlayerPrefs
                // itself.
                _lifesCount = value;
                if (OnLifesChanged != null) OnLifesChanged();
            }
        }

        private void Awake()
        {
            // Settings are copied before loading and checking restore because CheckingForRestore
            // reads minutesToRestore.
            minutesToRestore = MinutesToRestore;
            costToRestoreAllLifes = lifeRestoreItem.Cost;

            LoadDataFromPlayerPrefs();
            DeltaTime = DateTime.Now - lastLifesUpdateTime;
            timerText = TimerText;
            CheckingForRestore();
            timerText.StartChecking();
        }

        public static int lifesMaximum
        {
            get
            {
                if(!wasInitialized)
                {
                    LoadDataFromPlayerPrefs();
                }
                return _lifesMaximum;
            }
            private set
            {
                // Values of zero or below are ignored and the previous maximum stays, which is 0
                // before the first load.
                if (value > 0) _lifesMaximum = value;
            }
        }

        private static void LoadDataFromPlayerPrefs()
        {
            wasInitialized = true;
            lifesMaximum = DataManager.instance.commonSettings.lifesMaximum;

            if (PlayerPrefs.HasKey("infiniteLifesMode"))
            {
                infiniteMode = PlayerPrefs.GetInt("infiniteLifesMode") == 1;
            }

            if (PlayerPrefs.HasKey("LifesCount"))
            {
                // The stored count is used as it stands, with no clamp to the maximum.
                LifesCount = PlayerPrefs.GetInt("LifesCount");
            }
            else
            {
                LifesCount = lifesMaximum;
                PlayerPrefs.SetInt("LifesCount", lifesMaximum);   
            }

            if (PlayerPrefs.HasKey("lastLifesUpdateTime"))
            {
                // Stored with the invariant culture, so it must be parsed with the same culture.
                lastLifesUpdateTime = DateTime.Parse(PlayerPrefs.GetString("lastLifesUpdateTime"), CultureInfo.InvariantCulture);
            }
            else
            {
                lastLifesUpdateTime = DateTime.Now;
            }
        }

        public static void Increment()
        {
            if (LifesCount >= lifesMaximum) return;
            LifesCount++;
            PlayerPrefs.SetInt("LifesCount", LifesCount);
        }

        public static void Increment(int value)
        {
            // For example, with count 3, maximum 5 and value 4, the count is clamped to 5; a value
            // below 1 changes nothing.
            if (LifesCount >= lifesMaximum || value < 1)
                return;
            LifesCount = Mathf.Clamp((LifesCount + value), 0, lifesMaximum);
            PlayerPrefs.SetInt("LifesCount", LifesCount);
        }

        public static void Decrement(bool setLastLifesUpdateTime = true)
        {
            // In infinite mode lives are never spent.
            if (infiniteMode)
                return;

            if (LifesCount <= 0)
                return;
            LifesCount--;

            if(LifesCount == 0) FirebaseSystem.instance.LogEvent(AnalyticsEventType.LifesEnded);

            PlayerPrefs.SetInt("LifesCount", LifesCount);

            // Only the first loss from full stamps the time. With maximum 5, going from 5 to 4
            // records the current time, while going from 4 to 3 keeps the older stamp so
            // regeneration continues from it.
            if (setLastLifesUpdateTime && LifesCount == lifesMaximum - 1)
            {
                lastLifesUpdateTime = DateTime.Now;
                PlayerPrefs.SetString("lastLifesUpdateTime", lastLifesUpdateTime.ToString(CultureInfo.InvariantCulture));
            }
        }

        public void ResetLifes()
        {
            ResetLifesStatic();
        }

        public static void ResetLifesStatic()
        {
            LifesCount = lifesMaximum;
            PlayerPrefs.SetInt("LifesCount", LifesCount);
            lastLifesUpdateTime = DateTime.Now;
            PlayerPrefs.SetString("lastLifesUpdateTime", lastLifesUpdateTime.ToString(CultureInfo.InvariantCulture));
            // timerText stays null until some LifeController has run Awake.
            if (timerText != null) timerText.CheckEnabled();
        }

        public static void CheckingForRestore()
        {
            var oldLifesCount = 0;

            if (PlayerPrefs.HasKey("lastLifesUpdateTime"))
            {
                lastLifesUpdateTime = DateTime.Parse(PlayerPrefs.GetString("lastLifesUpdateTime"), CultureInfo.InvariantCulture);
            }
            else
            {
                lastLifesUpdateTime = DateTime.Now;
            }

            // Example: with 30-minute intervals, 75 minutes elapsed, count 2 and maximum 5, two
            // lives are added, 15 minutes are left over, and the stamp moves forward by 60
            // minutes. If the count reaches the maximum, the loop stops and the stamp is not reset
            // to now.
            DeltaTime = DateTime.Now - lastLifesUpdateTime;
            if (!infiniteMode)
                while ((LifesCount < lifesMaximum) && (DeltaTime.TotalMinutes >= minutesToRestore))
                {
                    Increment();
                    oldLifesCount++;
                    DeltaTime = DeltaTime.Subtract(TimeSpan.FromMinutes(minutesToRestore));
                    lastLifesUpdateTime = lastLifesUpdateTime.Add(TimeSpan.FromMinutes(minutesToRestore));
                }
            else if (DeltaTime.TotalHours >= 2) SetInfiniteMode(false);

            if (timerText != null)
            {
                timerText.CheckEnabled();
                timerText.StartChecking();
            }

            // Saved even when unchanged, so a stamp that fell back to now becomes persistent.
            PlayerPrefs.SetString("lastLifesUpdateTime",
                lastLifesUpdateTime.ToString(CultureInfo.InvariantCulture));
        }

        public static void SetInfiniteMode(bool value)
        {
            infiniteMode = value;
            PlayerPrefs.SetInt("infiniteLifesMode", value ? 1 : 0);
            if (value)
            {
                // Refills lives and stamps the time, so the two-hour limit of infinite mode counts
                // from here.
                ResetLifesStatic();
                lastLifesUpdateTime = DateTime.Now;
                PlayerPrefs.SetString("lastLifesUpdateTime", lastLifesUpdateTime.ToString(CultureInfo.InvariantCulture));
            }
            // When the mode is disabled, this credits any lives regenerated since the stamp.
            CheckingForRestore();
        }

        public void TryToRestoreLifes()
        {
            if (!TryToRestoreLifesStatic())
            {
                GoToShopPanel.instance.Initialize();
            }
        }

        public static bool TryToRestoreLifesStatic()
        {
            // Without enough coins nothing changes; the instance wrapper then opens the shop
            // panel.
            if (CoinsManager.CoinsCount < costToRestoreAllLifes)
            {
                return false;
            }

            SoundSystem.instance.PlaySoundUnscaled(Sound.ItemBuy);
            CoinsManager.Remove(costToRestoreAllLifes);
            
            PlayerPrefs.SetInt("LifesBuyCounter", PlayerPrefs.GetInt("LifesBuyCounter", 0) + 1);
            if (DebugControlled.settings.enableD2DEvents)
            {
                DevToDev.Analytics.InAppPurchase("Simple Lifes", "Lifes", 5, costToRestoreAllLifes, "Goldfish");
            }
            if(DebugControlled.settings.enableLogEvents)
            {
                var openParameters = new OpenParameter[]
                            {
                                new OpenParameter(FirebaseAnalytics.ParameterItemName, "Lifes"),
                                new OpenParameter(FirebaseAnalytics.ParameterVirtualCurrencyName, "goldfish"),
                                new OpenParameter(FirebaseAnalytics.ParameterValue, (long)costToRestoreAllLifes),
                    };
                FirebaseSystem.instance.LogEventWithoutD2D(FirebaseAnalytics.EventSpendVirtualCurrency, openParameters);
                // The pre-purchase balance is rebuilt by adding the cost back, because the coins
                // were already removed.
                FirebaseSystem.instance.LogEventWithoutD2D(AnalyticsEventType.BuyLifes, new BuyLifesOrFishesParameter(costToRestoreAllLifes, lifesMaximum, (CoinsManager.CoinsCount + costToRestoreAllLifes)).ToArray());
            }
            
            if (DebugControlled.settings.enableAppMetricaEvents)
                AppMetricaAnalyticsSystem.instance.SendBuyItemAppMetricaEvent(RewardType.None, BonusType.None, LifeBuyType.SimpleLife);

            // The refill happens only after the coins are charged and the analytics are sent.
            ResetLifesStatic();
            return true;
        }

        public void DecrementNotStatic(bool setLastLifesUpdateTime = true)
        {
            Decrement(setLastLifesUpdateTime);
        }

        void OnLevelWasLoaded(int level)
        {
            // Rebinds the static timer text to this instance's field after a scene load, so later
            // refreshes reach the current scene's display.
            timerText = TimerText;
        }
    }
}
