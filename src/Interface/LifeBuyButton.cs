/*
 * A purchase button that spends coins on lives: Confirm either buys or, when coins are short,
 * hands over to GoToShopPanel. Buy takes the coins, then adds lives or turns on infinite mode
 * depending on the serialized type, and adds a configured bonus. It then reports the purchase to
 * each analytics service enabled in DebugControlled.settings, fires onBuyEvent and refreshes an
 * optional shop panel. costToBuy and countToBuy are inherited from BuyButton.
 */
namespace RenriLia.Interface
{
    using RenriLia.Data;
    using RenriLia.Debug;
    using RenriLia.Game;
    using RenriLia.Game.Bonuses;
    using RenriLia.Game.Levels;
    using RenriLia.Miscellaneous;
    using RenriLia.Services;
    using static RenriLia.Services.AnalyticsParameters;
    using Firebase.Analytics;
    using UnityEngine;
    using UnityEngine.Events;

    public class LifeBuyButton : BuyButton
    {
        [SerializeField]
        private ShopPanel shopLifesPanel;
        [SerializeField]
        private LifeBuyType type;
        /// <summary>
        /// This bonus and its count are added on every purchase, whichever LifeBuyType is set.
        /// </summary>
        [SerializeField]
        private BonusType bonusAddType;
        [SerializeField]
        private int countBonusToBuy;
        /// <summary>
        /// Runs after all analytics reporting; a null event is skipped.
        /// </summary>
        public UnityEvent onBuyEvent;

        protected override void Confirm()
        {
            if (CoinsManager.CoinsCount >= costToBuy)
            {
                Buy();
            }
            else
            {
                // No coins are touched on this path; GoToShopPanel takes over instead of the
                // purchase.
                GoToShopPanel.instance.Initialize();
            }
        }

        protected override void Buy()
        {
            // Buy repeats the balance check, so a call that does not go through Confirm still
            // spends nothing when coins are short.
            if (CoinsManager.CoinsCount < costToBuy)
            {
                return;
            }
            base.Buy();
            CoinsManager.Remove(costToBuy);
            if (type == LifeBuyType.SimpleLife)
            {
                // When the bought count would reach or pass lifesMaximum, ResetLifesStatic is
                // called instead of Increment; e.g. 3 lives plus 2 bought with a maximum of 5
                // gives 5 >= 5 and takes the reset path.
                if (countToBuy + LifeController.LifesCount >= LifeController.lifesMaximum)
                {
                    LifeController.ResetLifesStatic();
                }
                else
                {
                    LifeController.Increment(countToBuy);
                }
            }
            else if (type == LifeBuyType.InfiniteLife)
            {
                LifeController.SetInfiniteMode(true);
            }
            BonusManager.Add(bonusAddType, countBonusToBuy);
            if (DebugControlled.settings.enableD2DEvents)
            {
                // Every type other than InfiniteLife is reported as "Simple Lifes".
                if (type != LifeBuyType.InfiniteLife)
                {
                    DevToDev.Analytics.InAppPurchase("Simple Lifes", "Lifes", countToBuy, costToBuy, "Goldfish");

                }
                else
                {
                    DevToDev.Analytics.InAppPurchase("Infinite Lifes", "Lifes", countToBuy, costToBuy, "Goldfish");

                }
            }
            if (DebugControlled.settings.enableLogEvents)
            {
                FirebaseSystem.instance.LogEventWithoutD2D(FirebaseAnalytics.EventSpendVirtualCurrency, new OpenParameter(FirebaseAnalytics.ParameterItemName, type.ToString()), new OpenParameter(FirebaseAnalytics.ParameterVirtualCurrencyName, "goldfish"), new OpenParameter(FirebaseAnalytics.ParameterValue, (long)costToBuy));
                if (type != LifeBuyType.InfiniteLife)
                {
                    // Coins were already removed above, so costToBuy is added back; the reported
                    // count is the balance before Remove, as long as Remove deducted exactly
                    // costToBuy.
                    FirebaseSystem.instance.LogEventWithoutD2D(AnalyticsEventType.BuyLifes, new BuyLifesOrFishesParameter(costToBuy, countToBuy, CoinsManager.CoinsCount + costToBuy).ToArray());
                }
                else
                {
                    FirebaseSystem.instance.LogEventWithoutD2D(AnalyticsEventType.BuyInfiniteLifes, new CostParameter(costToBuy).AsParameter(), new CoinCountParameter(CoinsManager.CoinsCount + costToBuy).AsParameter());
                }
            }
            if (DebugControlled.settings.enableAppMetricaEvents)
            {
                AppMetricaAnalyticsSystem.instance.SendBuyItemAppMetricaEvent(RewardType.None, BonusType.None, type, 1, SuperCatType.None);
            }
            if(onBuyEvent != null)
            {
                onBuyEvent.Invoke();
            }
            // Runs last, so the panel checks interactability against the balance left after this
            // purchase.
            if(shopLifesPanel != null)
            {
                shopLifesPanel.CheckInteractable();
            }
        }
    }
}
