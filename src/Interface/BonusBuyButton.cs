/*
 * Buy button for bonuses, also used as the paid level-continuation button. Confirm buys when there
 * are enough coins and otherwise opens the go-to-shop prompt. Buy removes the coins and reports
 * the spend to each analytics channel the debug settings enable. It then fires onBuyEvent and
 * finally grants the bonus count. countToBuy and costToBuy come from the base class.
 */
using RenriLia.Game;
using RenriLia.Game.Bonuses;
using RenriLia.Game.LevelGeneration;
using RenriLia.Services;
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.Events;

namespace RenriLia.Interface
{
    public class BonusBuyButton : BuyButton
    {
        public BonusType type;
        [SerializeField] private bool isContinueOption;
        public UnityEvent onBuyEvent;
        
        

        protected override void Confirm()
        {
            if (CoinsManager.CoinsCount >= costToBuy)
            {
                Buy();
            }
            else
            {
                GoToShopPanel.instance.Initialize();
            }
        }

        protected override void Buy()
        {
            // Repeats Confirm's check, so Buy does not go ahead without enough coins.
            if (CoinsManager.CoinsCount < costToBuy) return;

            base.Buy();
            
            // Whether a level is loaded decides if the purchase is reported as a continuation or
            // as a plain bonus purchase.
            var isLevelLoaded = Level.level != null;
            
            CoinsManager.Remove(costToBuy);
            
            
            // Analytics
            if (Debug.DebugControlled.settings.enableD2DEvents)
            {
                if (isLevelLoaded && isContinueOption)
                {
                    // For a continuation, the price is recorded against the steps/seconds item. A
                    // bundled bonus is recorded separately with zero cost, so the coins are not
                    // counted twice.
                    if (type != BonusType.None && countToBuy > 0)
                    {
                        DevToDev.Analytics.InAppPurchase("Steps/Seconds", "Steps", 1, costToBuy, "Goldfish");
                        DevToDev.Analytics.InAppPurchase(type.ToString(), "Bonus", countToBuy, 0, "Goldfish");
                    }
                    else
                    {
                        DevToDev.Analytics.InAppPurchase("Steps/Seconds", "Steps", 1, costToBuy, "Goldfish");
                    }
                }
                else
                {
                    DevToDev.Analytics.InAppPurchase(type.ToString(), "Bonus", countToBuy, costToBuy, "Goldfish");
                }
            }

            if (Debug.DebugControlled.settings.enableLogEvents)
            {
                var spendParameters = new[]
                {
                    new AnalyticsParameters.OpenParameter(FirebaseAnalytics.ParameterItemName, type.ToString()),
                    new AnalyticsParameters.OpenParameter(FirebaseAnalytics.ParameterVirtualCurrencyName, "goldfish"),
                    new AnalyticsParameters.OpenParameter(FirebaseAnalytics.ParameterValue, costToBuy)
                };
                FirebaseSystem.instance.LogEventWithoutD2D(FirebaseAnalytics.EventSpendVirtualCurrency, spendParameters);

                var levelIndex = Data.SerializeManager.levelIndex;

                if (isContinueOption && isLevelLoaded)
                {
                    // Coins were already removed, so adding costToBuy back reports the balance
                    // before the purchase. For example, with 91 coins left after a cost of 9, the
                    // event reports 100.
                    FirebaseSystem.instance.LogEventWithoutD2D(AnalyticsEventType.BuyLevelContinuation,
                        new AnalyticsParameters.ContinueLevelParameter(costToBuy, type, levelIndex,
                            Level.level.continuationCounter, CoinsManager.CoinsCount + costToBuy).ToArray());
                }
                else
                {
                    // The level index is sent as -1 when no level is loaded.
                    FirebaseSystem.instance.LogEventWithoutD2D(AnalyticsEventType.BuyBonuses,
                        new AnalyticsParameters.BuyBonusesParameter(costToBuy, type, countToBuy, isLevelLoaded, isLevelLoaded ? levelIndex : -1,
                            CoinsManager.CoinsCount + costToBuy).ToArray());
                }
            }
            
            if(Debug.DebugControlled.settings.enableAppMetricaEvents && !isContinueOption)
                AppMetricaAnalyticsSystem.instance.SendBuyItemAppMetricaEvent(RewardType.Bonus, type, LifeBuyType.None, countToBuy, SuperCatType.None);
            
            // onBuyEvent fires before the early return, so a continuation with no bonus (None or a
            // count of 0) still resumes the game.
            onBuyEvent?.Invoke();
            
            if (type == BonusType.None || countToBuy == 0) return;
            
            BonusManager.Add(type, countToBuy);
            // Keeps a persistent count of bonus purchases, then refreshes the bonus counters shown
            // in the game scene.
            PlayerPrefs.SetInt("BonusBuyCounter", PlayerPrefs.GetInt("BonusBuyCounter", 0) + 1);
            BonusManager.RefreshCountersGameSceneStatic();
        }
    }
}
