/*
 * Keeps the goldfish balance in a static field that is saved to PlayerPrefs under "CoinsCount". It
 * is loaded lazily on the first read or in Awake, and every assignment raises OnCoinsChanged. Add
 * credits the balance and reports the accrual to analytics. Remove refuses to overdraw and also
 * adds to a running total spent. BuyFishes credits purchases and doubles the first one. Each
 * instance can also grant one fish per rewarded video ad.
 */
using RenriLia.Data;
using RenriLia.Debug;
using RenriLia.Game;
using RenriLia.Game.LevelGeneration;
using RenriLia.Graphics.RewardVisualization;
using RenriLia.Sounds;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;

namespace RenriLia.Services
{
    public class CoinsManager : MonoBehaviour
    {
        public delegate void CoinsChanged();
        public static event CoinsChanged OnCoinsChanged;

        [SerializeField] bool rewardOnAdRewarded = true;

        /// <summary>
        /// If no key is saved, loading leaves this at 0.
        /// </summary>
        static int _coinsCount;
        public static int CoinsCount
        {
            get
            {
                // Static callers may read the balance before any Awake has run, so the first read
                // loads it here.
                if (wasInitialized == false)
                    LoadDataFromPlayerPrefs();
                return _coinsCount;
            }
            private set
            {
                _coinsCount = value;
                // This fires on every assignment, even when the value is unchanged, including the
                // load from PlayerPrefs and Denominate.
                if (OnCoinsChanged != null) OnCoinsChanged();
            }
        }
        static bool wasInitialized;

        void Awake()
        {
            LoadDataFromPlayerPrefs();
        }

        static void LoadDataFromPlayerPrefs()
        {
            // The flag is set before the setter runs. A handler that reads CoinsCount from inside
            // OnCoinsChanged would otherwise start the load again.
            wasInitialized = true;
            if (PlayerPrefs.HasKey("CoinsCount"))
                CoinsCount = PlayerPrefs.GetInt("CoinsCount");
        }
        
        void Start()
        {
            // This subscribes to a static event and OnDestroy undoes it under the same flag, so
            // the flag must not change while the object is alive.
            if(rewardOnAdRewarded)
                AdsSystem.OnVideoReward += Reward;
        }

        public static event Action OnCoinsBought;

        public static void SendFlyFish(int awardCount)
        {
            RewardVisualizationSystem.instance.Send(new Miscellaneous.DailyReward.DailyReward(awardCount, RewardType.Goldfish));
        }

        void OnDestroy()
        {
            if (rewardOnAdRewarded)
                AdsSystem.OnVideoReward -= Reward;
        }

        public void Reward()
        {
            AddAndRefresh(1);

            SendFlyFish(1);
        }
        public void AddAndRefresh(int count)
        {
            if (count <= 0)
                return;

            Add(count);
        }

        public void RemoveAndRefresh(int count)
        {
            // When the balance is too small, the call does nothing and gives no signal; Remove
            // applies the same check.
            if (count > CoinsCount)
                return;
            Remove(count);
        }

        public static void Add(int count, bool wasBoughtWithRealCurrency = false)
        {
            if (count <= 0)
                return;

            // Plays one sound per fish, capped at 10: adding 3 plays 3 sounds, adding 50 plays 10.
            for (int i = 0; i < Mathf.Min(10, count); i++)
            {
                SoundSystem.instance.PlaySound(Sounds.Sound.GoldfishIncrement);
            }

            CoinsCount += count;
            PlayerPrefs.SetInt("CoinsCount", CoinsCount);
            if(DebugControlled.settings.enableD2DEvents)
                DevToDev.Analytics.CurrencyAccrual(count, "Goldfish", wasBoughtWithRealCurrency ? DevToDev.AccrualType.Purchased : DevToDev.AccrualType.Earned);
        }

        public static void Remove(int count)
        {
            if (count <= CoinsCount)
            {
                CoinsCount -= count;
                PlayerPrefs.SetInt("CoinsCount", CoinsCount);

                // Spending is added to a lifetime total; for example, spending 30 when 70 is saved
                // stores 100.
                PlayerPrefs.SetInt("GoldfishTotalSpent", PlayerPrefs.GetInt("GoldfishTotalSpent", 0) + count);
            }
        }

        public void ResetCoins()
        {
            CoinsCount = 0;
            PlayerPrefs.SetInt("CoinsCount", CoinsCount);
        }

        public void BuyFishes(int count)
        {
            bool levelExist = Level.level != null;
            int levelIndex = SerializeManager.levelIndex;

            // A missing key or "false" means nothing has been bought yet. The count is then
            // doubled, so 100 becomes 200, and the doubled amount is both logged and credited.
            if (PlayerPrefs.GetString("IsFirstPurchase", "false") == "false")
            {
                count *= 2;
                if (DebugControlled.settings.enableAppMetricaEvents)
                    AppMetricaAnalyticsSystem.instance.SendFirstPurchaseEvent(count);
                if(DebugControlled.settings.enableLogEvents)
                {
                    // The fish have not been added yet, so CoinsCount is the balance before this
                    // purchase.
                    var analyticsParameters = new AnalyticsParameters.BuyFishesParameter(count, levelExist, levelExist ? levelIndex : -1, CoinsCount).ToArray();
                    var serviceInfo = new[]{ new AnalyticsParameters.OpenParameter("SessionIndex", PlayerPrefs.GetInt("SessionIndex", -1)), new AnalyticsParameters.OpenParameter("LastOpenedLevel", SerializeManager.GetLastOpenedIndex()) };

                    var finalEventData = analyticsParameters.Concat(serviceInfo).ToArray();
                    FirebaseSystem.instance.LogEvent("FirstPurchase", finalEventData);
                }
            }

            PlayerPrefs.SetString("BuyerType", "Paying");
            // These flags are written after the doubling check, so only the first purchase is
            // doubled.
            PlayerPrefs.SetString("IsFirstPurchase", "true");

            Add(count, true);

            RewardVisualizationSystem.instance.Send(new Miscellaneous.DailyReward.DailyReward(count, RewardType.Goldfish));

            if (DebugControlled.settings.enableLogEvents)
            {
                // Add has already run by this point, so subtracting count gives the balance before
                // the purchase: 50 before plus 200 bought gives 250 - 200 = 50.
                var analyticsParameters = new AnalyticsParameters.BuyFishesParameter(count, levelExist, levelExist ? levelIndex : -1, CoinsCount - count);

                FirebaseSystem.instance.LogEventWithoutD2D(AnalyticsEventType.BuyFishes, analyticsParameters.ToArray());
            }
            
            if (DebugControlled.settings.enableAppMetricaEvents)
            {
                AppMetricaAnalyticsSystem.instance.SendRealMoneyPurchasesEvent("Fishes");
                AppMetricaAnalyticsSystem.instance.SendBuyItemAppMetricaEvent(RewardType.Goldfish, BonusType.None, LifeBuyType.None, count);
            }

            if (OnCoinsBought != null)
                OnCoinsBought();
        }

        public void RegisterRealPayment(Product product)
        {
            RegisterRealPaymentStatic(product);
        }
        /// <summary>
        /// This is the static form for callers without an instance, and it reports nothing unless
        /// DevToDev events are enabled.
        /// </summary>
        public static void RegisterRealPaymentStatic(Product product)
        {
            if (DebugControlled.settings.enableD2DEvents == false)
                return;

            // The price metadata is cast to float before it is sent to DevToDev.
            DevToDev.Analytics.RealPayment(
                product.transactionID,
                (float)product.metadata.localizedPrice,
                product.metadata.localizedTitle,
                product.metadata.isoCurrencyCode
            );
        }

        public static int GetTotalSpentCount()
        {
            return PlayerPrefs.GetInt("GoldfishTotalSpent", 0);
        }

        /// <summary>
        /// Scales both the balance and the lifetime total spent, rounded to whole fish; for
        /// example, 250 coins with a multiplier of 0.1 becomes 25.
        /// </summary>
        public static void Denominate(float denominationMultiplier)
        {
            CoinsCount = Mathf.RoundToInt(CoinsCount * denominationMultiplier);

            PlayerPrefs.SetInt("CoinsCount", CoinsCount);

            PlayerPrefs.SetInt("GoldfishTotalSpent", Mathf.RoundToInt(PlayerPrefs.GetInt("GoldfishTotalSpent", 0) * denominationMultiplier));
        }
    }
}
