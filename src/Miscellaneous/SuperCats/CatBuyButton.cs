/*
 * Buy button for one super cat that works in one of two modes taken from the cat's setting: paid
 * with the coin balance, or bought through Unity IAP. Initialize must run first. It stores the cat
 * and callback, looks up the setting and switches content, the IAP component and consumable
 * settings. Confirm handles coin purchases, opening the shop panel when coins fall short, while
 * StoreBuy receives a completed product. Both paths stop for an unset or already unlocked cat,
 * then add one card and invoke the callback.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using RenriLia.Interface;
using RenriLia.Debug;
using RenriLia.Game;
using RenriLia.Services;
using Firebase.Analytics;
using static RenriLia.Services.AnalyticsParameters;
using RenriLia.Game.LevelGeneration;

namespace RenriLia.Miscellaneous.SuperCats
{

    public class CatBuyButton : BuyButton
    {

        /// <summary>
        /// Copied from the cat's setting in Initialize; Confirm reads it to leave store items to
        /// the IAP path.
        /// </summary>
        private SuperCatBuyableType buyableType;
        private IAPButton thisIAPButton;

        private SuperCatType catType;
        private SuperCatSetting catSetting;

        [SerializeField] private GameObject inGameContent;
        [SerializeField] private GameObject storeContent;

        /// <summary>
        /// Optional callback run after a card has been added, on both the coin and the store path.
        /// </summary>
        private System.Action onBuyAction;


        protected override void Awake()
        {
            base.Awake();
            thisIAPButton = GetComponent<IAPButton>();
        }


        public void Initialize(SuperCatType catType, System.Action onBuyAction = null)
        {
            gameObject.SetActive(true);
            // Awake runs only once the object is active in the hierarchy, so the IAP button is
            // cached here too, even while a parent is inactive. Calling Awake itself would add the
            // click listener again on every Initialize.
            thisIAPButton = GetComponent<IAPButton>();
            this.catType = catType;
            this.onBuyAction = onBuyAction;


            catSetting = SuperCatSystem.instance.GetCatSetting(catType);

            // On a missing setting the button stays active with whatever mode and content an
            // earlier call left.
            if (catSetting == null) return;



            buyableType = catSetting.buyableType;
            switch (buyableType)
            {

                // None and unknown values leave the content, IAP state and price untouched.
                case SuperCatBuyableType.None:
                    break;



                case SuperCatBuyableType.InGame:
                    InitializeInGameType();
                    break;



                case SuperCatBuyableType.Store:
                    InitializeStoreType();
                    break;



                default:
                    break;
            }


        }




        void InitializeStoreType()
        {
            inGameContent.SetActive(false);
            storeContent.SetActive(true);


            // Enabling the IAP component with the setting's product id hands this purchase to
            // Unity IAP.
            thisIAPButton.productId = catSetting.productId;
            thisIAPButton.enabled = true;

            // Clears consumable settings left by an earlier in-game setup.
            consumableItemSettings = null;
        }



        void InitializeInGameType()
        {
            inGameContent.SetActive(true);
            storeContent.SetActive(false);


            // With IAP off, the purchase goes through Confirm and the coin balance instead.
            thisIAPButton.enabled = false;

            consumableItemSettings = catSetting.consumableItemSettings;
            CollectSettings();
        }















        protected override void Confirm()
        {
            // Store items are bought through IAP, so a confirm click does nothing for them.
            if (buyableType == SuperCatBuyableType.Store)
                return;


            // E.g. with 120 coins and a price of 150, the shop panel opens instead of a purchase.
            if (CoinsManager.CoinsCount >= costToBuy)
            {
                Buy();
            }
            else
            {
                OpenGoToFishShopPanel();
            }
        }


        void OpenGoToFishShopPanel()
        {
            GoToShopPanel.instance.Initialize();
        }




        protected override void Buy()
        {
            // Each guard returns before any coins are spent: no cat type, a cat already unlocked,
            // or a balance below the price.
            if (catType == SuperCatType.None)
                return;



            if (SuperCatSystem.instance.CatIsUnlocked(catType))
                return;


            if (CoinsManager.CoinsCount < costToBuy)
                return;


            base.Buy();
            InGameBuy();
            SuperCatSystem.instance.AddSuperCatCard(catType, 1, false);

            if (onBuyAction != null)
                onBuyAction();
        }







        public void StoreBuy(Product product)
        {
            // Unlike Buy, no coin balance is checked here; the real payment is registered before
            // analytics and the card.
            if (catType == SuperCatType.None)
                return;


            if (SuperCatSystem.instance.CatIsUnlocked(catType))
                return;



            base.Buy();

            CoinsManager.RegisterRealPaymentStatic(product);


            // Each analytics event is sent only when its DebugControlled switch is on.
            if (DebugControlled.settings.enableAppMetricaEvents)
                AppMetricaAnalyticsSystem.instance.SendBuyItemAppMetricaEvent(RewardType.SuperCatCard, BonusType.None, LifeBuyType.None, 1, catType);


            if (DebugControlled.settings.enableLogEvents)
                FirebaseSystem.instance.LogEventWithoutD2D(AnalyticsEventType.BuyStoreSuperCat, new OpenParameter[]
                { new SuperCatParameter(catType).AsParameter() });



            SuperCatSystem.instance.AddSuperCatCard(catType, 1, false);

            if (onBuyAction != null)
                onBuyAction();
        }




        void InGameBuy()
        {
            CoinsManager.Remove(costToBuy);


            if (DebugControlled.settings.enableD2DEvents)
            {
                DevToDev.Analytics.InAppPurchase(catType.ToString(), "SuperCat", 1, costToBuy, "Goldfish");
            }


            if (DebugControlled.settings.enableLogEvents)
            {
                OpenParameter[] parameters = {
                new OpenParameter(FirebaseAnalytics.ParameterItemName, catType.ToString()),
                new OpenParameter(FirebaseAnalytics.ParameterVirtualCurrencyName, "goldfish"),
                new OpenParameter(FirebaseAnalytics.ParameterValue, costToBuy)
        };
                FirebaseSystem.instance.LogEventWithoutD2D(FirebaseAnalytics.EventSpendVirtualCurrency, parameters);


                // Coins were already removed, so adding the price back gives the balance before
                // purchase; e.g. 200 coins and a price of 150 leave 50, and 200 is logged.
                var buySuperCatParameter = new BuySuperCatParameter(costToBuy, catType, CoinsManager.CoinsCount + costToBuy);
                FirebaseSystem.instance.LogEventWithoutD2D(AnalyticsEventType.BuySuperCat, buySuperCatParameter.ToArray());
            }

            if (DebugControlled.settings.enableAppMetricaEvents)
                AppMetricaAnalyticsSystem.instance.SendBuyItemAppMetricaEvent(RewardType.SuperCatCard, BonusType.None, LifeBuyType.None, 1, catType);

        }
    }

}
