/*
 * Buys a fridge with coins from the shop. Confirm buys when the coin count covers costToBuy and
 * otherwise opens the shop offer panel. Buy deducts the coins through the shop panel's coin
 * manager, fires the inspector event and grants one Fridge reward. It then refreshes the shop and
 * game-scene counters and sends purchase analytics to each service that the debug settings enable.
 */
using UnityEngine;
using RenriLia.Interface;
using RenriLia.Miscellaneous.DailyReward;
using RenriLia.Game.Bonuses;
using RenriLia.Services;
using RenriLia.Debug;
using RenriLia.Game;
using static RenriLia.Services.AnalyticsParameters;
using Firebase.Analytics;

namespace RenriLia.Interface
{
    public class FridgeBuyButton : BuyButton
    {
        [SerializeField]ShopPanel shopBonusesPanel;
        [SerializeField]UnityEngine.Events.UnityEvent onBuyEvent;
        protected override void Confirm()
        {
            //если этого счета хватает
            if(CoinsManager.CoinsCount>=costToBuy)
                Buy();
            //если не хватает-устраиваем челлендж - предложение денег или перехода в магазин
            else
                GoToShopPanel.instance.Initialize();
        }
        //собственно метод покупки
        protected override void Buy()
        {
            // Repeats the check from Confirm, so a call to Buy with too few coins does nothing and
            // grants nothing.
            if (CoinsManager.CoinsCount < costToBuy)
                return;
            base.Buy();
            shopBonusesPanel.coinsManager.RemoveAndRefresh(costToBuy);
            if (onBuyEvent != null)
                onBuyEvent.Invoke();
            // The fridge is granted as a single DailyReward of type Fridge rather than opened
            // here.
            DailyRewardGiver.GiveReward(new DailyReward(1, RewardType.Fridge), true, false);
            shopBonusesPanel.UpdateCounters();
            BonusManager.RefreshCountersGameSceneStatic();
            if (DebugControlled.settings.enableD2DEvents)
            {
                if (DebugControlled.settings.enableD2DEvents)
    DevToDev.Analytics.InAppPurchase("Fridge_1", "Fridge", 1, costToBuy, "Goldfish");
            }
            if (DebugControlled.settings.enableLogEvents)
            {
                OpenParameter[] parameters = new OpenParameter[]
                {
                    new OpenParameter(FirebaseAnalytics.ParameterItemName, "Fridge"),
                    new OpenParameter(FirebaseAnalytics.ParameterVirtualCurrencyName, "goldfish"),
                    new OpenParameter(FirebaseAnalytics.ParameterValue, (long)costToBuy),
                };
                FirebaseSystem.instance.LogEventWithoutD2D(FirebaseAnalytics.EventSpendVirtualCurrency, parameters);

                // The coin parameter is the current count plus the cost. For example, with 300
                // coins left after spending 200, it logs 500.
                FirebaseSystem.instance.LogEventWithoutD2D(AnalyticsEventType.BuyFridge,
        new CostParameter(costToBuy).AsParameter(),new CoinCountParameter(CoinsManager.CoinsCount+costToBuy).AsParameter());

            }
            if(DebugControlled.settings.enableAppMetricaEvents)
                AppMetricaAnalyticsSystem.instance.SendBuyItemAppMetricaEvent(RewardType.Fridge);
        }
    }
}
