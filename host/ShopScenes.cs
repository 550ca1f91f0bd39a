// The shop scene, loaded additively over the scene that sent the player to it, and the super cat
// catalog scene: what the scenes and their prefabs hold. Art is blank.
using RenriLia.Interface;
using RenriLia.Miscellaneous;
using RenriLia.Miscellaneous.SuperCats;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

namespace RenriLia.Host
{
    /// <summary>
    /// Each builder makes a canvas, adds the scene's controller and hands it, by field name, the
    /// prefabs, children and buttons it needs. The buy buttons of both scenes send a click to
    /// IAPButton.Purchase.
    /// </summary>
    public static class ShopScenes
    {
        /// <summary>
        /// It makes no Persistent.Create call, unlike BuildSuperCatCatalog, so it relies on the
        /// scene under it having created the persistent systems.
        /// </summary>
        public static void BuildShop()
        {
            var canvas = new GameObject("ShopCanvas");
            canvas.AddComponent<Canvas>();
            // Packs is created before ShopScene is added so it can be handed over as
            // placeForPacks.
            GameObject packs = Inspector.Child(canvas, "Packs");
            canvas.AddComponent<ShopScene>()
                .Set("settings", Inspector.Settings<ShopSettings>("ShopSettings"))
                .Set("simplePackPrefab", Pack("SimplePack")).Set("promoPackPrefab", Pack("PromoPack"))
                .Set("placeForPacks", packs.transform).Set("scrollView", canvas.AddComponent<ScrollRect>());
            var loader = canvas.AddComponent<SceneLoadManager>();
            // Close unloads the scene by the name "Shop", which must equal the name under which
            // Scenes registers this builder.
            Inspector.Button(canvas, "Close", () => loader.UnloadScene("Shop"));
        }

        /// <summary>A pack: its texts, its contents, and its buy button that asks the store.</summary>
        static GameObject Pack(string name)
        {
            // The ImageCountElement prefab is made anew on each Pack call, so the simple and promo
            // packs each get a copy of their own.
            GameObject element = Inspector.Prefab("ImageCountElement", p => Inspector.ImageCount(p));
            return Inspector.Prefab(name, p =>
            {
                Button buy = Inspector.Button(p, "Buy");
                var iap = buy.gameObject.AddComponent<IAPButton>();
                // AddPersistentListener stores Purchase in onClick's serialized listener list, so
                // a click on Buy starts a store purchase.
                UnityEventTools.AddPersistentListener(buy.onClick, iap.Purchase);
                p.AddComponent<ShopPackPrefab>()
                    .Set("titleText", Inspector.Localized(p, "Title")).Set("descriptionText", Inspector.Localized(p, "Description"))
                    .Set("illustrationImage", Inspector.Add<Image>(p, "Illustration"))
                    .Set("imageCountElementPrefab", element).Set("placeForImageCountElements", Inspector.Child(p, "Content").transform)
                    .Set("iapButton", iap);
            });
        }

        public static void BuildSuperCatCatalog()
        {
            Persistent.Create();
            var canvas = new GameObject("Canvas");
            canvas.AddComponent<Canvas>();
            Inspector.Add<GoToShopPanel>(canvas, "GoToShopPanel");
            var loader = canvas.AddComponent<SceneLoadManager>();
            // Back leaves by loading the MapLoading scene rather than unloading this one.
            Inspector.Button(canvas, "Back", () => loader.LoadScene("MapLoading"));

            // The buy button holds two children: InGameContent, with a cost text of 300, and
            // StoreContent. CatBuyButton is given both.
            Button buy = Inspector.Button(canvas, "BuyCat");
            GameObject inGame = Inspector.Child(buy.gameObject, "InGameContent");
            Inspector.Text(inGame, "TextCost", "300");
            var iap = buy.gameObject.AddComponent<IAPButton>();
            var catBuy = buy.gameObject.AddComponent<CatBuyButton>()
                .Set("inGameContent", inGame).Set("storeContent", Inspector.Child(buy.gameObject, "StoreContent"));
            UnityEventTools.AddPersistentListener(buy.onClick, iap.Purchase);
            // A completed store purchase calls CatBuyButton.StoreBuy, while a click only starts
            // the purchase.
            iap.onPurchaseComplete.AddListener(catBuy.StoreBuy);

            canvas.AddComponent<SuperCatCatalogScene>()
                .Set("cardPrefab", Card()).Set("placeForCards", Inspector.Child(canvas, "Cards").transform)
                .Set("currentCatImages", new[] { Inspector.Add<Image>(canvas, "CatImage") })
                .Set("catName", Inspector.Localized(canvas, "CatName")).Set("buyButton", catBuy)
                .Set("abilityButtonImage", Inspector.Add<Image>(canvas, "AbilityImage"))
                .Set("tutorObject", Inspector.Panel(canvas, "Tutor"))
                .Set("abilityDescriptionText", Inspector.Localized(canvas, "AbilityDescription"))
                .Set("abilityCostText", Inspector.Text(canvas, "AbilityCost"))
                .Set("backCityImage", Inspector.Add<Image>(canvas, "CityBackground"));
        }

        /// <summary>A cat's card in the catalog: the portrait, the name, and the chosen and closed looks.</summary>
        static GameObject Card()
        {
            // The card's root carries the Button and the Image that becomes portraitBack. The cat
            // portrait is a child image.
            return Inspector.Prefab("SuperCatCard", p =>
            {
                p.AddComponent<Button>();
                p.AddComponent<SuperCatCardObject>()
                    .Set("portraitBack", p.AddComponent<Image>()).Set("portraitCat", Inspector.Add<Image>(p, "Cat"))
                    .Set("catNameTextes", new[] { Inspector.Localized(p, "Name") })
                    .Set("chosenView", Inspector.Panel(p, "Chosen")).Set("closedView", Inspector.Panel(p, "Closed"));
            });
        }
    }
}
