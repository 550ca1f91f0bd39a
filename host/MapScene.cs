// The map scene "MainMap": MainMenu, CitySelecter and the city prefabs (CitySprites), MapReferences,
// the level buttons (MapLevelDummy spawns MapLevel), the pre-level panel and the map's menus. Art is blank.
using System;
using System.Linq;
using RenriLia.Data;
using RenriLia.Data.Localization;
using RenriLia.Data.Serializable;
using RenriLia.Debug;
using RenriLia.Game;
using RenriLia.Game.Bonuses;
using RenriLia.Game.Levels;
using RenriLia.Graphics;
using RenriLia.Interface;
using RenriLia.Miscellaneous;
using RenriLia.Miscellaneous.DailyReward;
using RenriLia.Miscellaneous.DailyTasks;
using RenriLia.Miscellaneous.SuperCats;
using RenriLia.Services;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

namespace RenriLia.Host
{
    /// <summary>
    /// Lays out the map scene from code. Persistent listeners are added through UnityEditor.Events,
    /// so this builder needs the editor.
    /// </summary>
    public static class MapScene
    {
        public const string Name = "MainMap";

        /// <summary>Levels on each city's map; the bonus city's levels count from 1001.</summary>
        const int LevelsPerCity = 12, BonusCityLevels = 5;

        public static void Build()
        {
            Persistent.Create();
            new GameObject("GooglePlayServicesSystem").AddComponent<GooglePlayServicesSystem>();
            new GameObject("MainMenu").AddComponent<MainMenu>();
            new GameObject("CitySelecter").AddComponent<CitySelecter>();
            var progress = new GameObject("SerializeManager").AddComponent<SerializeManager>();
            var canvas = new GameObject("Canvas");
            canvas.AddComponent<Canvas>();
            RectTransform canvasRect = canvas.AddComponent<RectTransform>();
            // The canvas is 1080 by 1920. The scroll corners below sit at half of that, ±540 and
            // ±960, around its centre.
            canvasRect.sizeDelta = new Vector2(1080f, 1920f);

            GameObject scroll = Inspector.Child(canvas, "MapScroll");
            RectTransform scaler = Inspector.Add<RectTransform>(scroll, "MapScaler");
            RectTransform map = Inspector.Add<RectTransform>(scaler.gameObject, "Map");
            // A 2048 square map, with its corners below at ±1024.
            map.sizeDelta = new Vector2(2048f, 2048f);
            // Scale limits are 0.5 to 1.5. The extra limits, 0.4 to 1.6, reach 0.1 further at each
            // end.
            var pinchZoom = scroll.AddComponent<PinchZoom>()
                .Set("mapScrollRect", scroll.AddComponent<ScrollRect>()).Set("minScale", 0.5f).Set("maxScale", 1.5f)
                .Set("minExtraScale", 0.4f).Set("maxExtraScale", 1.6f)
                .Set("scrollCorner1", Corner(scroll, "ScrollCorner1", -540f, 960f)).Set("scrollCorner2", Corner(scroll, "ScrollCorner2", 540f, -960f))
                .Set("mapCorner1", Corner(map.gameObject, "MapCorner1", -1024f, 1024f)).Set("mapCorner2", Corner(map.gameObject, "MapCorner2", 1024f, -1024f));
            pinchZoom.scaleSensitivity = 0.5f;
            Inspector.Button(canvas, "ZoomIn", () => pinchZoom.MakeSmallZoom(true));
            Inspector.Button(canvas, "ZoomOut", () => pinchZoom.MakeSmallZoom(false));

            // Each CitySprites array has one entry per City value in enum order, so a city's int
            // indexes all three.
            int cities = Enum.GetValues(typeof(City)).Length;
            new GameObject("CitySprites").AddComponent<CitySprites>().Set("citiesMaps", Enumerable.Range(0, cities).Select(CityMap).ToArray())
                .Set("citiesLevels", Enumerable.Range(0, cities).Select(CityLevels).ToArray())
                .Set("citiesAdFishPositions", Enumerable.Range(0, cities).Select(AdFishPositions).ToArray());

            GameObject panels = Inspector.Child(canvas, "Panels");
            Inspector.Add<GoToShopPanel>(panels, "GoToShopPanel");
            BuyProposalPanel buyProposal = LevelScene.BuyProposal(panels);
            // The catalog is loaded by its scene name.
            Button catButton = Inspector.Button(canvas, "MapCatButton", () => MainMenu.instance.LoadScene("SuperCatCatalog"));
            var mapCat = catButton.gameObject.AddComponent<MapCatButton>().Set("catImage", Inspector.Add<Image>(catButton.gameObject, "Cat"))
                .Set("hideableButton", catButton.gameObject.AddComponent<HideableButton>());
            GameObject preLevel = Inspector.ControlledPanel(panels, "PreLevelPanel");
            Button play = Inspector.Button(preLevel, "Play");
            var references = new GameObject("MapReferences").AddComponent<MapReferences>();
            references.preLevelPanel = preLevel;
            references.preLevelPanelComponent = PreLevel(preLevel, buyProposal, mapCat);
            references.nextCityPanel = Inspector.ControlledPanel(panels, "NextCityPanel");
            Inspector.Button(references.nextCityPanel, "CloseNextCity", references.nextCityPanel.GetComponent<PanelControler>().DisappearAndDisable);
            references.playButton = play;
            references.canvas = canvas;
            references.map = map.gameObject;
            references.MapScalerTransform = scaler;
            references.mapRectTransform = map;
            references.pinchZoom = pinchZoom;
            // Linear from 0.8 at 0 to 1.2 at 1, so halfway gives 1.0.
            references.mapLevelSizeCurve = AnimationCurve.Linear(0f, 0.8f, 1f, 1.2f);
            references.buttonToControlNotOpened = new ButtonAnimationManager[0];
            references.buyProposalPanel = buyProposal;
            references.MapLevelIconSettings = Inspector.Settings<MapLevelIconSettings>("MapLevelIconSettings");
            references.adFish = AdFish(map.gameObject, panels);
            new GameObject("MapPositionHistory").AddComponent<MapPositionHistory>();

            references.debugUI = Inspector.Panel(canvas, "DebugUI");
            var debug = references.debugUI.AddComponent<DebugControlled>();
            debug.Settings = Inspector.Settings<DebugSettings>("DebugSettings");
            Inspector.Button(references.debugUI, "AutoPlayer", debug.SwitchAutoPlayer);
            // progress is the SerializeManager made at the top of Build.
            Inspector.Button(references.debugUI, "UnlockAll", progress.UnlockAll);
            Inspector.Button(references.debugUI, "OpenNextLevel", progress.OpenNextLevel);
            Inspector.Button(references.debugUI, "ResetProgress", progress.ResetProgress);
            Inspector.Button(references.debugUI, "ResetProgressFull", progress.ResetProgressFull);
            Inspector.Button(references.debugUI, "CloseDebug", () => references.debugUI.SetActive(false));
            Inspector.Button(canvas, "CheatButton").gameObject.AddComponent<CheatButton>();
            // Has to run before PromoCity, which finds CityPanel by name under the canvas.
            Cities(canvas, canvasRect);

            // Created before the shop, which takes it.
            references.coinsManager = new GameObject("CoinsManager").AddComponent<CoinsManager>();
            var shop = Shop(panels, references.coinsManager);
            new GameObject("BonusManager").AddComponent<BonusManager>().Set("BonusShopPanel", shop).Set("BonusButtons", new BonusButton[0]);
            TopBar(canvas, shop);
            // Shop indices follow the folders array: 0 is bonuses, 1 is fridges and 2 is lives.
            // Lives is opened from the top bar.
            Inspector.Button(canvas, "BonusShopButton", () => shop.Initialize(0));
            Inspector.Button(canvas, "FridgeShopButton", () => shop.Initialize(1));
            DailyRewards(canvas, panels);
            DailyTasks(canvas, panels, references);
            Settings(canvas, panels);
            // Has to run before PromoCity, which looks up PromoButtons and the PromoButton under
            // the canvas.
            Promo(canvas, panels);
            PromoCity(canvas, panels);
            Help(canvas, panels);
            var achievements = canvas.AddComponent<AchievementsManager>();
            Inspector.Button(canvas, "AchievementsButton", achievements.OpenPlayServicesUI);
            Inspector.Button(map.gameObject, "Cloud", achievements.RegisterCloudTap);
            GameObject closeGame = Inspector.Panel(panels, "CloseGameDialog");
            var closeGamePanel = canvas.AddComponent<CloseGamePanel>().Set("panel", closeGame);
            Inspector.Button(closeGame, "Quit", closeGamePanel.CloseApplication);
            Inspector.Button(closeGame, "Stay", () => closeGame.SetActive(false));
        }

        // ---- goldfish, lives and the shop of bonuses, fridges and lives ----

        static Text Counter(GameObject parent, string name, CountUpdater.CountMode mode)
        {
            // Starts at "0". The CountUpdater's mode chooses which count it shows.
            Text text = Inspector.Text(parent, name, "0");
            text.gameObject.AddComponent<CountUpdater>().Set("countMode", mode);
            return text;
        }

        /// <summary>Goldfish and lives with the time to the next life; the plus opens the lives shop.</summary>
        static void TopBar(GameObject canvas, ShopBonusesPanel shop)
        {
            GameObject bar = Inspector.Child(canvas, "TopBar");
            Counter(bar, "Coins", CountUpdater.CountMode.CoinsCount);
            Text lives = Counter(bar, "Lives", CountUpdater.CountMode.LifesCount);
            Image infinity = Inspector.Add<Image>(bar, "Infinity");
            lives.gameObject.AddComponent<InfinityModeChecker>().Set("infText", Inspector.Text(bar, "LivesInfinite", "∞"));
            var timer = Inspector.Text(bar, "LivesTimer").gameObject.AddComponent<DeltaTimeText>()
                .Set("lifesCountText", lives).Set("infinityImage", infinity).Set("maxTextLocId", "LivesFull");
            Inspector.Button(bar, "LivesShopButton", () => shop.Initialize(2));
            new GameObject("LifeController").AddComponent<LifeController>().Set("TimerText", timer)
                .lifeRestoreItem = Inspector.Settings<ConsumableItemSettings>("LifeRestoreItemSettings");
        }

        /// <summary>A buy button with its cost and count texts, filled from its item settings.</summary>
        static T Buy<T>(GameObject parent, string name, string settings) where T : BuyButton
        {
            Button button = Inspector.Button(parent, name);
            Inspector.Text(button.gameObject, "TextCost");
            Inspector.Text(button.gameObject, "TextCountToBuy");
            T buy = button.gameObject.AddComponent<T>();
            buy.consumableItemSettings = Inspector.Settings<ConsumableItemSettings>(settings);
            return buy;
        }

        /// <summary>The shop panel of the map: a folder each for bonuses, fridges and lives.</summary>
        static ShopBonusesPanel Shop(GameObject panels, CoinsManager coins)
        {
            GameObject panel = Inspector.ControlledPanel(panels, "ShopBonusesPanel");
            var shop = panel.AddComponent<ShopBonusesPanel>();
            shop.coinsManager = coins;
            Inspector.Button(panel, "CloseShop", panel.GetComponent<PanelControler>().DisappearAndDisable);
            GameObject bonuses = Inspector.Child(panel, "BonusesFolder"), fridges = Inspector.Child(panel, "FridgesFolder"), lives = Inspector.Child(panel, "LivesFolder");
            var buttons = new[] { BonusType.Bomb, BonusType.RenriLia, BonusType.Paw }.Select(type =>
            {
                // Settings are named from the bonus type: BombItemSettings, RenriLiaItemSettings
                // and PawItemSettings, the same assets the level's buy proposal loads.
                var buy = Buy<BonusBuyButton>(bonuses, "Buy" + type, (type == BonusType.RenriLia ? "RenriLia" : type.ToString()) + "ItemSettings");
                buy.type = type;
                return (BuyButton)buy;
            }).ToList();
            // Button order is the three bonuses, then the fridge, single lives and infinite lives.
            buttons.Add(Buy<FridgeBuyButton>(fridges, "BuyFridge", "FridgeItemSettings").Set("shopBonusesPanel", shop));
            buttons.Add(Buy<LifeBuyButton>(lives, "BuyLives", "LifeRestoreItemSettings").Set("shopLifesPanel", shop).Set("type", LifeBuyType.SimpleLife));
            buttons.Add(Buy<LifeBuyButton>(lives, "BuyInfiniteLives", "InfiniteLifeItemSettings").Set("shopLifesPanel", shop).Set("type", LifeBuyType.InfiniteLife));
            // Each counter is named after its count mode.
            var counters = new[] { CountUpdater.CountMode.BombCount, CountUpdater.CountMode.RenriLiaCount, CountUpdater.CountMode.PawCount }
                .Select(mode => Counter(bonuses, mode.ToString(), mode).GetComponent<CountUpdater>()).ToArray();
            return shop.Set("folders", new[] { bonuses, fridges, lives }).Set("buyButtons", buttons.ToArray()).Set("counters", counters);
        }

        // ---- the daily reward and the daily tasks ----

        /// <summary>A day of the reward calendar: its reward's icon, the day and the count.</summary>
        static DailyRewardButton RewardDay(GameObject day, int id)
        {
            Button button = day.AddComponent<Button>();
            Inspector.Add<Image>(day, "Image");
            day.AddComponent<Animator>();
            GameObject opened = Inspector.Child(button.gameObject, "Opened");
            // Eleven reward icons, Reward_0 to Reward_10.
            return button.gameObject.AddComponent<DailyRewardButton>().Set("id", id)
                .Set("bonusImages", Enumerable.Range(0, 11).Select(i => Inspector.Panel(opened, "Reward_" + i)).ToArray())
                .Set("dayTextes", new[] { Inspector.Text(button.gameObject, "Day", "Day {X}") })
                .Set("countText", Inspector.Text(opened, "Count", "x{N}"))
                .Set("openedView", opened).Set("closedView", Inspector.Panel(button.gameObject, "Closed"));
        }

        static void DailyRewards(GameObject canvas, GameObject panels)
        {
            GameObject calendar = Inspector.ControlledPanel(panels, "DailyRewardPanel");
            Inspector.Button(canvas, "DailyRewardButton", () => calendar.SetActive(true));
            Inspector.Button(calendar, "CloseDailyReward", calendar.GetComponent<PanelControler>().DisappearAndDisable);
            // The x2 button, which its AdsManager enables as the map's ad fish; its press shows the video.
            Button x2Button = Inspector.Button(calendar, "DailyRewardX2Button");
            GameObject x2Loading = Inspector.Panel(x2Button.gameObject, "X2Loading");
            var x2 = x2Button.gameObject.AddComponent<DailyRewardX2Button>().Set("hideableButton", x2Button.gameObject.AddComponent<HideableButton>()).Set("loadingObject", x2Loading);
            // AdsManager is found by name in the assembly that holds AdFish and used as a plain
            // Component: its fields are set by name and its methods are reached through
            // SendMessage.
            Component ads = new GameObject("DailyRewardAdsManager").AddComponent(typeof(AdFish).Assembly.GetType("RenriLia.Services.AdsManager"));
            ads.Set("adDependentElement", x2).Set("loadingObject", x2Loading).Set("buttonOk", x2Button);
            // Persistent listeners fire in the order they were added, so the click is logged
            // before the video is loaded and shown.
            UnityEventTools.AddPersistentListener(x2Button.onClick, x2.LogClickEvent);
            // SendMessage logs an error when no component has a method of that name, since
            // RequireReceiver is its default.
            UnityEventTools.AddPersistentListener(x2Button.onClick, () => { AdsSystem.instance.LoadRewardBasedAd(); ads.SendMessage("ShowRewardedAd"); });
            GameObject take = Inspector.Panel(panels, "DailyRewardTakePanel");
            var takePanel = take.AddComponent<DailyRewardTakePanel>();
            var manager = take.AddComponent<DailyRewardManager>();
            // The reward is given before the panel is disabled.
            Button takeButton = Inspector.Button(take, "TakeReward", () => { manager.GetReward(); takePanel.Disable(); });
            // The prefab's button is built with id 0.
            takePanel.Set("DailyRewardButtonPrefab", Inspector.Prefab("DailyRewardDay", p => RewardDay(p, 0)))
                .Set("positionForButton", Inspector.Add<RectTransform>(take, "Place"))
                .Set("takeButton", takeButton.gameObject.AddComponent<HideableButton>()).Set("dailyRewardManager", manager);
            // One calendar day per dailyRewards entry, with ids 0 to length - 1.
            int days = Inspector.Settings<DailyRewardSettings>("DailyRewardSettings").dailyRewards.Length;
            for (int i = 0; i < days; i++)
            {
                DailyRewardButton day = RewardDay(Inspector.Child(calendar, "Day_" + i), i);
                // day is declared inside the loop body, so each listener keeps its own day.
                UnityEventTools.AddPersistentListener(day.GetComponent<Button>().onClick, () => takePanel.Initialize(day));
            }
            canvas.AddComponent<DailyRewardGiver>();
        }

        static GameObject TaskRow<T>(string name) where T : DailyTaskElementPrefab
        {
            return Inspector.Prefab(name, p =>
            {
                T row = p.AddComponent<T>();
                row.activeView = Inspector.Child(p, "Active");
                row.completedView = Inspector.Child(p, "Completed");
                row.rewardedView = Inspector.Child(p, "Rewarded");
                row.takeButton = Inspector.Button(row.completedView, "TakeTaskReward");
                Slider progress = Inspector.Add<Slider>(row.activeView, "Progress");
                row.Set("aimTextes", new[] { Inspector.Text(p, "Aim", "{X}") }).Set("awardTextes", new[] { Inspector.Text(p, "Award", "x{X}") })
                    .Set("progressBar", progress).Set("progressBarText", Inspector.Text(progress.gameObject, "ProgressText"))
                    .Set("progressBarSlider", Inspector.Add<Image>(progress.gameObject, "Fill"));
            });
        }

        /// <summary>The daily tasks panel, its button with the notification point, and the small cats to tap.</summary>
        static void DailyTasks(GameObject canvas, GameObject panels, MapReferences references)
        {
            GameObject panel = Inspector.Panel(panels, "DailyTasksPanel");
            var tasks = panel.AddComponent<DailyTasksPanel>();
            Button open = Inspector.Button(canvas, "DailyTasksButton", tasks.EnablePanel);
            var points = open.gameObject.AddComponent<NotificationPointsManager>().Set("notificationPoints", new[] { Inspector.Child(open.gameObject, "NotificationPoint") });
            Inspector.Button(panel, "CloseDailyTasks", () => panel.SetActive(false));
            GameObject bigPrize = Inspector.Panel(panel, "BigPrizePanel");
            GameObject prize = Inspector.Child(bigPrize, "Prize");
            tasks.Set("taskPrefabs", new[] { TaskRow<CatTapDailyTaskPrefab>("CatTapTask"), TaskRow<StarCollectDailyTaskPrefab>("StarCollectTask"), TaskRow<FirstAttemptDailyTaskPrefab>("FirstAttemptTask") })
                .Set("noTaskPrefab", Inspector.Prefab("NoTask", p => Inspector.Text(p, "Text")))
                .Set("placeToTask", Inspector.Add<RectTransform>(panel, "Tasks")).Set("thisAnimator", panel.AddComponent<Animator>())
                .Set("bigPrizePanel", bigPrize).Set("bigPrizeButton", Inspector.Button(bigPrize, "TakeBigPrize"))
                .Set("prizeElement", Inspector.ImageCount(prize))
                .Set("notificationPointsManager", points);
            GameObject leftCat = Inspector.Child(canvas, "LeftCat");
            leftCat.AddComponent<Animator>();
            references.leftCat = leftCat.AddComponent<LeftCat>();
            // Six small cats with ids 0 to 5. A tap is registered before the animation plays.
            for (int i = 0; i < 6; i++)
            {
                Button cat = Inspector.Button(canvas, "SmallCat_" + i);
                cat.gameObject.AddComponent<Animator>();
                var smallCat = cat.gameObject.AddComponent<SmallCat>();
                smallCat.id = i;
                UnityEventTools.AddPersistentListener(cat.onClick, smallCat.RegisterTap);
                UnityEventTools.AddPersistentListener(cat.onClick, smallCat.PlayAnimation);
            }
        }

        // ---- promos ----

        /// <summary>A promo offer's button with the time it has left, waiting hidden, and its panel with the kit and its price.</summary>
        static void Promo(GameObject canvas, GameObject panels)
        {
            GameObject buttons = Inspector.Child(canvas, "PromoButtons");
            GameObject buttonObject = Inspector.Panel(buttons, "PromoButton");
            buttonObject.AddComponent<Button>();
            Inspector.Add<Image>(buttonObject, "Image");
            Text expireTime = Inspector.Text(buttonObject, "ExpireTime");
            var button = buttonObject.AddComponent<PromoButton>();
            GameObject panel = Inspector.Panel(panels, "PromoPanel");
            var promoPanel = panel.AddComponent<PromoPanel>();
            GameObject inGame = Inspector.Child(panel, "InGameContent");
            Inspector.Button(inGame, "BuyPromo", promoPanel.Buy);
            GameObject store = Inspector.Child(panel, "StoreContent");
            Button storeBuy = Inspector.Button(store, "StoreBuy");
            var iap = storeBuy.gameObject.AddComponent<IAPButton>();
            UnityEventTools.AddPersistentListener(storeBuy.onClick, iap.Purchase);
            iap.onPurchaseComplete.AddListener(promoPanel.StoreBuy);
            Inspector.Button(panel, "ClosePromo", promoPanel.Close);
            // Twenty artworks. Index 19, the last, holds the super cat's card, both here and on
            // the button.
            GameObject[] panelArtworks = Artworks(panel);
            promoPanel.Set("titleText", Inspector.Text(panel, "Title"))
                .Set("ImageCountElementPrefab", Inspector.Prefab("KitItem", p => Inspector.ImageCount(p)))
                .Set("placeForImageCountElements", Inspector.Child(panel, "Kit").transform).Set("imageExamples", panelArtworks)
                .Set("superCatCardObject", Card(panelArtworks[19])).Set("inGameContent", inGame).Set("costText", Inspector.Text(inGame, "Cost"))
                .Set("storeContent", store).Set("storeButton", iap).Set("promoButton", button);
            GameObject[] buttonArtworks = Artworks(buttonObject);
            button.Set("promoPanel", promoPanel).Set("expireTimeText", expireTime).Set("imageExamples", buttonArtworks)
                .Set("superCatCardObject", Card(buttonArtworks[19])).Set("expireTimer", buttonObject.AddComponent<ExpireTimer>().Set("expireTimeText", expireTime));
        }

        /// <summary>
        /// A kit's artworks, blank, one for each index that PromoExtensions.GetExampleImageIndex gives
        /// (0 to 19); the last is the super cat's kit, where the cat's card goes.
        /// </summary>
        static GameObject[] Artworks(GameObject parent)
        {
            GameObject artworks = Inspector.Child(parent, "Artworks");
            return Enumerable.Range(0, 20).Select(i => Inspector.Add<Image>(artworks, "Artwork" + i).gameObject).ToArray();
        }

        /// <summary>
        /// The bonus city: its button with the time left (PromoCityHandler shows it while the event of
        /// remote config runs), the panel that leads there, the way back and the panel of its prize.
        /// </summary>
        static void PromoCity(GameObject canvas, GameObject panels)
        {
            GameObject buttonObject = Inspector.Panel(canvas, "PromoCityButton");
            GameObject panel = Inspector.Panel(panels, "PromoCityPanel");
            UnityEventTools.AddPersistentListener(buttonObject.AddComponent<Button>().onClick, () => panel.SetActive(true));
            var button = buttonObject.AddComponent<PromoCityButton>().Set("promoCityPanel", panel).Set("expireTimeText", Inspector.Text(buttonObject, "ExpireTime"));
            Inspector.Button(panel, "GoToBonusCity", () => MainMenu.instance.LoadCity((int)City.BonusCity));
            Inspector.Button(panel, "ClosePromoCity", () => panel.SetActive(false));
            // The city index is read from PlayerPrefs when the button is pressed, not at build
            // time. With no saved key, GetInt returns 0.
            GameObject back = Inspector.Button(canvas, "BackFromBonusCity", () => MainMenu.instance.LoadCity(PlayerPrefs.GetInt("CityIndex"))).gameObject;
            back.SetActive(false);
            GameObject victory = Inspector.Panel(panels, "PromoCityVictoryPanel");
            GameObject[] artworks = Artworks(victory);
            var victoryPanel = victory.AddComponent<PromoCityPanel>()
                .Set("ImageCountElementPrefab", Inspector.Prefab("PrizeItem", p => Inspector.ImageCount(p)))
                .Set("placeForImageCountElements", Inspector.Child(victory, "Prize").transform).Set("imageExamples", artworks)
                .Set("superCatCardObject", Card(artworks[19])).Set("catInfoButton", Inspector.Button(artworks[19], "CatInfo"))
                .Set("catInfoButtonSprite", Inspector.Add<Image>(artworks[19], "CatInfoSprite"));
            Inspector.Button(victory, "TakeBonusCityPrize", victoryPanel.GiveReward);
            // transform.Find looks only at the canvas's direct children by name, so PromoButtons
            // and CityPanel have to exist there before this line. The search for PromoButton
            // includes inactive objects.
            canvas.AddComponent<PromoCityHandler>().Set("promoCityButton", button).Set("promoButtons", canvas.transform.Find("PromoButtons").gameObject)
                .Set("promoButton", canvas.GetComponentInChildren<PromoButton>(true)).Set("localPromos", new[] { Inspector.Settings<LocalPromoSettings>("LocalPromoSettings") })
                .Set("cityButtons", canvas.transform.Find("CityPanel").gameObject).Set("backButton", back).Set("victoryPanel", victoryPanel);
        }

        // ---- the ad fish ----

        /// <summary>
        /// The fish that swims on the map while a rewarded video can be had (AdsManager shows it when the
        /// connection check passes), and the offer to watch the video.
        /// </summary>
        static AdFish AdFish(GameObject map, GameObject panels)
        {
            GameObject fishObject = Inspector.Panel(map, "AdFish");
            var fish = fishObject.AddComponent<AdFish>();
            GameObject offer = Inspector.ControlledPanel(panels, "AdOfferPanel");
            Button watch = Inspector.Button(offer, "WatchAd");
            watch.gameObject.AddComponent<HideableButton>();
            Component ads = new GameObject("AdsManager").AddComponent(typeof(AdFish).Assembly.GetType("RenriLia.Services.AdsManager"));
            // This AdsManager is given 10 minutes and is marked as the map's. The daily reward's
            // one gets neither value.
            ads.Set("adDependentElement", fish).Set("minutesToShowAd", 10).Set("isMainMapAd", true)
                .Set("loadingObject", Inspector.Panel(offer, "AdLoading")).Set("buttonOk", watch);
            // SendMessage calls ShowRewardedAd on every component of the AdsManager object that
            // has it.
            UnityEventTools.AddPersistentListener(watch.onClick, () => ads.SendMessage("ShowRewardedAd"));
            // The close is logged before the offer is hidden.
            Inspector.Button(offer, "CloseAdOffer", () => { ads.SendMessage("LogCloseAdPanelEvent"); offer.SetActive(false); });
            Button fishButton = fishObject.AddComponent<Button>();
            UnityEventTools.AddPersistentListener(fishButton.onClick, fish.LogClickEvent);
            UnityEventTools.AddPersistentListener(fishButton.onClick, () => offer.SetActive(true));
            return fish;
        }

        // ---- the cloud save ----

        /// <summary>The sync panel: sign-in, save and load of progress, their notices and warnings, the player's id.</summary>
        static void Sync(GameObject settings, GameObject panels)
        {
            GameObject panel = Inspector.ControlledPanel(panels, "SyncPanel");
            Inspector.Button(settings, "SyncButton", () => panel.SetActive(true));
            var sync = panel.AddComponent<SyncPanel>();
            Inspector.Button(panel, "CloseSync", panel.GetComponent<PanelControler>().DisappearAndDisable);
            GameObject authorized = Inspector.Child(panel, "AuthorizedPanel"), notAuthorized = Inspector.Panel(panel, "NonAuthorizedPanel");
            Inspector.Button(authorized, "SyncSave", sync.TryToSave);
            Inspector.Button(authorized, "SyncLoad", sync.TryToLoad);
            GameObject status = Inspector.Child(authorized, "AuthStatus");
            var authStatus = status.AddComponent<AuthStatusPanel>().Set("authProviderImage", status.AddComponent<Image>())
                .Set("authStatusText", Inspector.Text(status, "AuthStatusText")).Set("authWithLocID", "AuthWith").Set("providerSprites", new Sprite[2]);
            Inspector.Button(authorized, "CopyAuthStatus", authStatus.CopyText);
            // OnEnable always shows the authorized view, so the Facebook sign-in is offered from it.
            Inspector.Button(authorized, "SyncFacebook", sync.TryToAuthFacebook);
            GameObject notice = Inspector.ControlledPanel(panels, "SyncNoticePanel");
            Button ok = Inspector.Button(notice, "SyncOk");
            UnityEventTools.AddPersistentListener(ok.onClick, notice.GetComponent<PanelControler>().DisappearAndDisable);
            var noticePanel = notice.AddComponent<SyncNoticePanel>().Set("errorText", Inspector.Localized(notice, "SyncErrorNoConnection", "SyncErrorNoConnection").GetComponent<Text>())
                .Set("successSaveText", Inspector.Localized(notice, "SyncSuccessSave", "SyncSuccessSave").GetComponent<Text>())
                .Set("successLoadText", Inspector.Localized(notice, "SyncSuccessLoad", "SyncSuccessLoad").GetComponent<Text>())
                .Set("errorNoSaveText", Inspector.Localized(notice, "SyncErrorNoSave", "SyncErrorNoSave").GetComponent<Text>())
                .Set("errorNoAuthorizationText", Inspector.Localized(notice, "SyncErrorNoAuthorization", "SyncErrorNoAuthorization").GetComponent<Text>())
                .Set("okButton", ok);
            GameObject warning = Inspector.ControlledPanel(panels, "SyncWarningPanel");
            Inspector.Button(warning, "SyncNo", warning.GetComponent<PanelControler>().DisappearAndDisable);
            var warningPanel = warning.AddComponent<SyncWarningPanel>().Set("warningSaveText", Inspector.Localized(warning, "SyncWarningSave", "SyncWarningSave").GetComponent<Text>())
                .Set("warningLoadText", Inspector.Localized(warning, "SyncWarningLoad", "SyncWarningLoad").GetComponent<Text>())
                .Set("syncPanel", sync).Set("yesButton", Inspector.Button(warning, "SyncYes"));
            sync.Set("syncNoticePanel", noticePanel).Set("syncWarningPanel", warningPanel).Set("authorizedPanel", authorized)
                .Set("nonAuthorizedPanel", notAuthorized).Set("loadngImage", Inspector.Panel(panel, "SyncLoading"));
            // The {version} and {id} tokens in this template are the same strings passed as
            // versionKey and idKey below.
            Text version = Inspector.Text(settings, "Version", "v{version} ID: {id}");
            var versionText = version.gameObject.AddComponent<VersionText>().Set("versionKey", "{version}").Set("idKey", "{id}").Set("notAuthorizedText", "-");
            UnityEventTools.AddPersistentListener(version.gameObject.AddComponent<Button>().onClick, versionText.CopyText);
        }

        // ---- help ----

        /// <summary>The help panel: a button for each tutorial of HelpPanelSettings (locked until its level opens) and the tutorial shown.</summary>
        static void Help(GameObject canvas, GameObject panels)
        {
            GameObject panel = Inspector.ControlledPanel(panels, "HelpPanel");
            Inspector.Button(canvas, "HelpButton", () => panel.SetActive(true));
            Inspector.Button(panel, "CloseHelp", panel.GetComponent<PanelControler>().DisappearAndDisable);
            var settings = Inspector.Settings<HelpPanelSettings>("HelpPanelSettings");
            foreach (HelpPanelButtonElement element in settings.elements)
                element.tutorialPrefab = Inspector.Prefab("Tutorial_" + element.type, p => Inspector.Text(p, "Text", element.name));
            GameObject button = Inspector.Prefab("HelpTopic", p =>
            {
                Image image = Inspector.Add<Image>(p, "Image");
                image.gameObject.AddComponent<RectTransform>();
                Image block = Inspector.Add<Image>(p, "Block");
                // Block starts disabled.
                block.enabled = false;
                p.AddComponent<HelpPanelButton>().Set("image", image).Set("blockImage", block).thisButton = p.AddComponent<Button>();
            });
            panel.AddComponent<HelpPanel>().Set("settings", settings).Set("placeForTutorial", Inspector.Child(panel, "Tutorial").transform)
                .Set("placeForButtons", Inspector.Child(panel, "Topics").transform).Set("buttonPrefab", button);
        }

        // ---- settings ----

        static void Flag(GameObject parent, string name, string prefsName, bool defaultValue)
        {
            Button button = Inspector.Button(parent, name);
            Inspector.Add<Image>(button.gameObject, "Sprite");
            var flag = button.gameObject.AddComponent<FlagButton>().Set("SpriteOn", Placeholder.Create<Sprite>("On")).Set("SpriteOff", Placeholder.Create<Sprite>("Off"))
                .Set("writeInPrefs", true).Set("readFromPrefs", true).Set("PrefsName", prefsName).Set("defaultValue", defaultValue);
            UnityEventTools.AddPersistentListener(button.onClick, flag.ChangeState);
        }

        /// <summary>The settings panel: sound, music and auto-sync flags, the language buttons and the offer to rate the game.</summary>
        static void Settings(GameObject canvas, GameObject panels)
        {
            GameObject panel = Inspector.ControlledPanel(panels, "SettingsPanel");
            Inspector.Button(canvas, "SettingsButton", () => panel.SetActive(true));
            Inspector.Button(panel, "CloseSettings", panel.GetComponent<PanelControler>().DisappearAndDisable);
            // Sound and music default to on, auto-sync to off.
            Flag(panel, "SoundFlag", "SoundOn", true);
            Flag(panel, "MusicFlag", "MusicOn", true);
            Flag(panel, "AutoSyncFlag", "IsAutoSynchActive", false);
            Sync(panel, panels);
            // A button a language, by its index (0 English, 1 Russian); the map loads again in it.
            string[] languages = { "English", "Russian" };
            for (int i = 0; i < languages.Length; i++)
            {
                // A copy per pass is needed because the for variable is shared across passes;
                // capturing i directly would give every button languages.Length.
                int index = i;
                Inspector.Button(panel, "Language" + languages[i], () => { LocalizationManager.instance.ChangeLanguage(index); MainMenu.instance.LoadScene(Name); });
            }
            GameObject rate = Inspector.ControlledPanel(panels, "RateGamePanel");
            Inspector.Button(panel, "RateGameButton", () => rate.SetActive(true));
            var rateGame = rate.AddComponent<RateGamePanel>().Set("androidMarketLink", "market://details?id=com.renrilia.catcafe").Set("iosMarketLink", "");
            // The market page opens before the panel closes.
            UnityEventTools.AddPersistentListener(Inspector.Button(rate, "Rate", rateGame.OpenMarketPage).onClick, rate.GetComponent<PanelControler>().DisappearAndDisable);
            Inspector.Button(rate, "Later", rate.GetComponent<PanelControler>().DisappearAndDisable);
        }

        /// <summary>The city strip (a button a city, locked ones covered) and the arrows to the next and previous city.</summary>
        static void Cities(GameObject canvas, RectTransform canvasRect)
        {
            GameObject cityPanel = Inspector.Child(canvas, "CityPanel");
            RectTransform layout = Inspector.Add<RectTransform>(cityPanel, "CityLayout");
            layout.sizeDelta = new Vector2(1800f, 200f);
            cityPanel.AddComponent<CityPanel>().Set("CityLayout", layout).Set("parentCanvas", canvasRect);
            // Nine city buttons, 0 to 8, each named after its City value and loading that city's
            // index.
            for (int city = 0; city < 9; city++)
            {
                // Copied for the lambda, since the for variable is shared across passes. The Set
                // below reads city immediately, so it needs no copy.
                int index = city;
                Button button = Inspector.Button(layout.gameObject, "City_" + (City)city, () => MainMenu.instance.LoadCity(index));
                button.gameObject.AddComponent<Animator>();
                button.gameObject.AddComponent<CityButton>().Set("indexCity", city).Set("blockImage", Inspector.Add<Image>(button.gameObject, "Block"));
            }
            foreach (var mode in new[] { ButtonChangeCity.CityChangeDirection.Next, ButtonChangeCity.CityChangeDirection.Previous })
            {
                Button button = Inspector.Button(canvas, mode + "City");
                var change = button.gameObject.AddComponent<ButtonChangeCity>().Set("mode", mode)
                    .Set("miniHintCaller", button.gameObject.AddComponent<MiniHintCaller>().Set("locID", "CityLockedHint"));
                button.gameObject.AddComponent<RectTransform>();
                UnityEventTools.AddPersistentListener(button.onClick, change.OnButtonClick);
            }
        }

        // ---- the cities' prefabs ----

        static Transform Corner(GameObject parent, string name, float x, float y)
        {
            RectTransform corner = Inspector.Add<RectTransform>(parent, name);
            corner.anchoredPosition = new Vector2(x, y);
            return corner;
        }

        static GameObject CityMap(int city)
        {
            return Inspector.Prefab(((City)city) + "Map", p => p.AddComponent<Image>());
        }

        /// <summary>A city's level buttons: a MapLevelDummy each, in a row up the map, the last one final.</summary>
        static GameObject CityLevels(int city)
        {
            bool bonus = city == (int)City.BonusCity;
            int count = bonus ? BonusCityLevels : LevelsPerCity;
            // Regular cities get twelve levels from city × 12 + 1: city 0 has 1 to 12 and city 2
            // has 25 to 36. The bonus city has 1001 to 1005, named Level_BC_1001 onward.
            int first = bonus ? 1001 : city * LevelsPerCity + 1;
            // One MapLevel prefab per city, shared by all of that city's dummies.
            GameObject mapLevel = MapLevel();
            return Inspector.Prefab(((City)city) + "Levels", p =>
            {
                p.AddComponent<RectTransform>();
                for (int i = 0; i < count; i++)
                {
                    var dummy = Inspector.Add<MapLevelDummy>(p, (bonus ? "Level_BC_" : "Level_") + (first + i))
                        .Set("MapLevelPrefab", mapLevel).Set("isFinal", i == count - 1);
                    // Set before Autofill runs.
                    dummy.IsBonusCityLevel = bonus;
                    // What the editor's Autofill writes into the prefab: the index from the name, the
                    // next level, the mode and the mechanics from the level's file.
                    dummy.Autofill();
                    // Levels zigzag up the map: level 0 at (-200, -900), level 1 at (200, -750),
                    // the twelfth at (200, 750).
                    dummy.transform.localPosition = new Vector3((i % 2 == 0 ? -200f : 200f), -900f + 150f * i, 0f);
                }
            });
        }

        static GameObject MapLevel()
        {
            return Inspector.Prefab("MapLevel", p =>
            {
                p.AddComponent<RectTransform>();
                p.AddComponent<Button>();
                Inspector.Add<Image>(p, "SpriteLevel");
                Inspector.Text(p, "LevelIndexText");
                for (int i = 1; i <= 3; i++)
                    Inspector.Add<Image>(p, "Star" + i);
                p.AddComponent<MapLevel>();
            });
        }

        static GameObject AdFishPositions(int city)
        {
            return Inspector.Prefab(((City)city) + "AdFishPositions", p =>
            {
                for (int i = 0; i < 3; i++)
                    Inspector.Add<AdPositionPoint>(p, "AdPosition_" + i).transform.localPosition = new Vector3(-300f + 300f * i, 0f, 0f);
            });
        }

        // ---- panels ----

        /// <summary>A panel that opens and closes through its PanelControler, waiting closed.</summary>
        static PreLevelPanel PreLevel(GameObject panel, BuyProposalPanel buyProposal, MapCatButton mapCat)
        {
            Text levelText = Inspector.Localized(panel, "TextLevel", "level").GetComponent<Text>();
            // The script sits on a child after the level's text: on the first opening the text's LocalizedText wakes before the script adds the number.
            var preLevel = Inspector.Add<PreLevelPanel>(panel, "PreLevel");
            Inspector.Button(panel, "Close", panel.GetComponent<PanelControler>().DisappearAndDisable);
            var bonuses = new[] { BonusType.Bomb, BonusType.RenriLia, BonusType.Paw }.Select(type =>
            {
                Button button = Inspector.Button(panel, "PreLevel" + type, () => preLevel.TryToBuyBonusIfThereIsNo((int)type));
                return button.gameObject.AddComponent<HideableButton>();
            }).ToArray();
            return preLevel.Set("star1", Inspector.Add<Image>(panel, "Star1")).Set("star2", Inspector.Add<Image>(panel, "Star2"))
                .Set("star3", Inspector.Add<Image>(panel, "Star3"))
                .Set("levelText", levelText).Set("illustration", Inspector.Add<Image>(panel, "Illustration"))
                .Set("modeText", Inspector.Localized(panel, "ModeText"))
                .Set("modeLevelContentSettings", Inspector.Settings<ModeLevelContentSettings>("ModeLevelContentSettings"))
                .Set("bonusButtons", bonuses).Set("mainPanel", panel.AddComponent<RectTransform>())
                .Set("catPanel", CatPanel(panel, mapCat)).Set("buyProposalPanel", buyProposal);
        }

        /// <summary>A helper cat's card: portrait, name, and the chosen and closed views.</summary>
        internal static SuperCatCardObject Card(GameObject parent)
        {
            GameObject card = Inspector.Child(parent, "CatCard");
            card.AddComponent<Button>();
            return card.AddComponent<SuperCatCardObject>().Set("portraitBack", Inspector.Add<Image>(card, "PortraitBack"))
                .Set("portraitCat", Inspector.Add<Image>(card, "PortraitCat")).Set("catNameTextes", new[] { Inspector.Localized(card, "CatName") })
                .Set("chosenView", Inspector.Child(card, "Chosen")).Set("closedView", Inspector.Panel(card, "Closed"));
        }

        /// <summary>The helper-cat choice: the chosen cat's card, its ability and the arrows that cycle the cats.</summary>
        static SmallCatChoosePanel CatPanel(GameObject parent, MapCatButton mapCat)
        {
            GameObject panel = Inspector.Child(parent, "CatPanel");
            SuperCatCardObject cardObject = Card(panel);
            // Added before the arrows, whose clicks bind its methods.
            var catPanel = panel.AddComponent<SmallCatChoosePanel>();
            return catPanel.Set("nextButton", Inspector.Button(panel, "NextCat", catPanel.MoveToNextCat).gameObject)
                .Set("prevButton", Inspector.Button(panel, "PreviousCat", catPanel.MoveToPreviousCat).gameObject)
                .Set("cardObject", cardObject).Set("abilityText", Inspector.Localized(panel, "AbilityText"))
                .Set("abilityImage", Inspector.Add<Image>(panel, "AbilityImage")).Set("abilityCostText", Inspector.Text(panel, "AbilityCost"))
                .Set("mapCatButton", mapCat);
        }
    }
}
