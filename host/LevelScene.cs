// The level scene: what the scene and its prefabs hold, with the layers, tags and sizes that the
// game's physics queries and the falling marks rely on. Art is blank.
using System;
using System.Linq;
using RenriLia.Data;
using RenriLia.Data.Serializable;
using RenriLia.Debug;
using RenriLia.Game;
using RenriLia.Game.Bonuses;
using RenriLia.Game.Cats;
using RenriLia.Game.LevelGeneration;
using RenriLia.Game.Marks;
using RenriLia.Game.TimeMode;
using RenriLia.Graphics;
using RenriLia.InputSystem;
using RenriLia.Interface;
using RenriLia.Miscellaneous.DailyReward;
using RenriLia.ScoreSystem;
using UnityEngine;
using UnityEngine.Tilemaps;
using UnityEngine.UI;

namespace RenriLia.Host
{
    /// <summary>
    /// Lays out the level scene from code. Each helper returns one blank prefab or one wired
    /// element, and BuyProposal is also used by the map scene.
    /// </summary>
    public static class LevelScene
    {
        /// <summary>
        /// LoadingScenes passes this name on as the scene to load after the level's loading screen.
        /// </summary>
        public const string Name = "Level";

        /// <summary>
        /// Read from DataManager on every access, never cached. Every board size below is a
        /// multiple of it, so DataManager.instance has to exist while the prefabs are made.
        /// </summary>
        static float Row
        {
            get { return DataManager.instance.rowSize; }
        }

        public static void Build()
        {
            // Every scene builder in these files opens with this call, before any other object is
            // made.
            Persistent.Create();
            var camera = new GameObject("Main Camera") { tag = "MainCamera" };
            camera.AddComponent<Camera>();
            // At z -10 the camera sits in front of the bar, plates and visitors, which are all
            // placed at z 0.
            camera.transform.position = new Vector3(0f, 0f, -10f);
            var canvas = new GameObject("Canvas");
            canvas.AddComponent<Canvas>();
            new GameObject("BarCanvas").AddComponent<Canvas>();

            new GameObject("DebugControlled").AddComponent<DebugControlled>().Settings = Inspector.Settings<DebugSettings>("DebugSettings");
            var levelObject = new GameObject("Level");
            var generator = levelObject.AddComponent<LevelGenerator>();
            var swipeControl = levelObject.AddComponent<SwipeControl>();
            // Three star objects and three ascending progress thresholds: 0, 0.4 and 0.7.
            levelObject.AddComponent<ScoreManager>()
                .Set("stars", new[] { Inspector.Child(canvas, "Star_1"), Inspector.Child(canvas, "Star_2"), Inspector.Child(canvas, "Star_3") })
                .Set("starProgressBarValues", new[] { 0f, 0.4f, 0.7f });
            Text steps = Inspector.Text(canvas, "Steps");
            // The Animator has to be added here so that GetComponent below finds it; otherwise
            // StepsTextAnimator would be set to null.
            steps.gameObject.AddComponent<Animator>();
            levelObject.AddComponent<ScoreRenderer>()
                .Set("PointsText", Inspector.Text(canvas, "Score"))
                .Set("StepsText", steps)
                .Set("VisitorsText", Inspector.Text(canvas, "Visitors"))
                .Set("StepsTextAnimator", steps.GetComponent<Animator>());
            levelObject.AddComponent<StepManager>();
            // Built inactive. TimeModeManager receives both this timer and the step counter.
            var timer = Inspector.Add<LevelTimer>(canvas, "Timer").Set("timerText", Inspector.Text(canvas, "Time"));
            timer.gameObject.SetActive(false);
            levelObject.AddComponent<TimeModeManager>().Set("stepCounter", steps.gameObject).Set("levelTimer", timer);
            levelObject.AddComponent<EffectManager>()
                .Set("pawEffectPrefab", Inspector.Prefab("PawEffect", p => { p.AddComponent<Animator>(); p.AddComponent<PawEffect>(); }))
                .Set("fridge", Inspector.Panel(canvas, "FridgeEffect"))
                .Set("cellFrameObject", Inspector.Panel(null, "CellFrame"))
                .Set("colouredCellFrameObjects", Enumerable.Range(0, 9).Select(i => Inspector.Panel(null, "ColouredCellFrame_" + i)).ToArray())
                .Set("flyingRenriLia", Inspector.Panel(canvas, "FlyingRenriLia"))
                .Set("effectTextAnimator", Inspector.Add<Image>(canvas, "TextEffect"))
                .Set("markEffectSettings", MarkEffects());
            new GameObject("MaterialManager").AddComponent<MaterialManager>()
                .Set("FullMaterial", Placeholder.Create<Material>("Full"))
                .Set("MaterialsForMarks", Enumerable.Range(0, 9).Select(i => Placeholder.Create<Material>("Row_" + i)).ToList())
                .Set("HorizontalMaterials", new[] { "Right", "Left" }.Select(Placeholder.Create<Material>).ToList());
            var sprites = Inspector.Settings<SpritesContainer>("SpritesContainer");
            sprites.spritesTextEffectsLocalized = new[] { Inspector.Settings<TextEffectContainer>("TextEffects_ENG"), Inspector.Settings<TextEffectContainer>("TextEffects_RUS") };
            new GameObject("SpritesManager").AddComponent<SpritesManager>().Set("SpritesContainer", sprites);

            GameObject bar = new GameObject("Bar");
            GameObject table = Inspector.Child(bar, "VisitorsTable");
            var plates = new Plate[3];
            var positions = new Transform[3];
            for (int i = 0; i < 3; i++)
            {
                positions[i] = Inspector.Child(bar, "VisitorPosition_" + i).transform;
                // Visitors sit at x -1.5, 0 and 1.5 and y 3.6. Each plate is at the same x and 0.6
                // lower, at y 3.
                positions[i].position = new Vector3((i - 1) * 1.5f, 3.6f, 0f);
                // The middle plate hangs under the bar and the two side plates under the visitors'
                // table.
                plates[i] = Plate(i == 1 ? bar : table, i);
            }
            Slider bossBar = Inspector.Add<Slider>(canvas, "BossProgressBar");
            bossBar.gameObject.SetActive(false);
            GameObject bubble = Inspector.Panel(bar, "BossBubble");
            // Names carry the set size so that four sets can share one bubble: Meal_4_0 to
            // Meal_4_3 down to Meal_1_0, ten children in all.
            Func<int, SpriteRenderer[]> placeHolders = n => Enumerable.Range(0, n).Select(i => Sprite(Inspector.Panel(bubble, "Meal_" + n + "_" + i))).ToArray();
            var bossBubble = bubble.AddComponent<BossBubble>()
                .Set("PlaceHolders_fourTypes", placeHolders(4)).Set("PlaceHolders_threeTypes", placeHolders(3))
                .Set("PlaceHolders_twoTypes", placeHolders(2)).Set("PlaceHolder_oneType", placeHolders(1));

            GameObject panels = Inspector.Child(canvas, "Panels");
            Inspector.Add<GoToShopPanel>(panels, "GoToShopPanel");
            // Added before the panels because their buttons and fields refer to it. Its own fields
            // are set further down, once those panels exist.
            var pauseMenu = levelObject.AddComponent<PauseMenu>();
            BuyProposalPanel buyProposal = BuyProposal(panels);
            GameObject menu = Inspector.Panel(panels, "PausePanel");
            Inspector.Button(menu, "Resume", () => { pauseMenu.ResumeGame(); menu.SetActive(false); });
            Inspector.Button(menu, "Restart", () => { menu.SetActive(false); pauseMenu.RestartChecking(); });
            Inspector.Button(menu, "Home", () => { menu.SetActive(false); pauseMenu.QuitChecking(); });
            GameObject defeat = Inspector.Panel(panels, "DefeatPanel");
            var defeatPanel = defeat.AddComponent<DefeatPanel>().Set("imageCountElement", Count(defeat));
            Inspector.Button(defeat, "Restart", pauseMenu.TryToRestartAfterDefeat);
            Inspector.Button(defeat, "Home", pauseMenu.DefeatGame);
            GameObject extraSteps = Inspector.ControlledPanel(panels, "BuyExtraStepsPanel");
            // Relies on ControlledPanel having put a PanelControler on the panel. Every
            // ControlledPanel in these files is read back the same way.
            var extraStepsControler = extraSteps.GetComponent<PanelControler>();
            GameObject loseLife = Inspector.ControlledPanel(panels, "LoseLifePanel");
            var loseLifePanel = loseLife.AddComponent<LoseLifePanel>()
                .Set("pauseMenu", pauseMenu).Set("defeatPanel", defeatPanel).Set("buyExtraStepsPanelControler", extraStepsControler)
                .Set("okButton", Inspector.Button(loseLife, "Ok")).Set("noButton", Inspector.Button(loseLife, "No"))
                .Set("panelControler", loseLife.GetComponent<PanelControler>());
            pauseMenu.Set("MenuPanel", menu).Set("PauseButton", Inspector.Button(canvas, "Pause", pauseMenu.PauseGame).gameObject)
                .Set("loseLifePanel", loseLifePanel).Set("buyProposalPanel", buyProposal);
            Button continueButton = Inspector.Button(extraSteps, "Continue");
            Inspector.Text(continueButton.gameObject, "TextCost", "9");
            var continueBuy = continueButton.gameObject.AddComponent<BonusBuyButton>().Set("isContinueOption", true);
            Inspector.Button(extraSteps, "GiveUp", loseLifePanel.InitializeForDefeat);
            var extraStepsPanel = extraSteps.AddComponent<BuyExtraStepsPanel>()
                .Set("noStepsText", Inspector.Text(extraSteps, "NoSteps")).Set("noSecondsText", Inspector.Text(extraSteps, "NoSeconds"))
                .Set("addStepsText", Offer(extraSteps, "AddSteps")).Set("addSecondsText", Offer(extraSteps, "AddSeconds"))
                .Set("addPawText", Offer(extraSteps, "AddPaw")).Set("addBombText", Offer(extraSteps, "AddBomb"))
                .Set("addRenriLiaText", Offer(extraSteps, "AddRenriLia"))
                .Set("buyButton", continueBuy).Set("buyButtonText", Inspector.Text(continueButton.gameObject, "Label", "{X}"))
                .Set("pauseMenu", pauseMenu).Set("thisPanelControler", extraStepsControler);
            GameObject victory = Inspector.Panel(panels, "VictoryPanel");
            var victoryPanel = victory.AddComponent<VictoryPanel>()
                .Set("starFxController", victory.AddComponent<starFxController>())
                .Set("awardView", Inspector.Child(victory, "Award")).Set("alreadyGivenView", Inspector.Child(victory, "AlreadyGiven"))
                .Set("no3starsView", Inspector.Child(victory, "No3Stars")).Set("awardElement", Count(victory))
                .Set("awardForThreeStars", new DailyReward(DataManager.instance.commonSettings.GoldFishPresentOnAllStars, RewardType.Goldfish));
            Inspector.Button(victory, "Next", () => pauseMenu.VictoryGame(true));
            Inspector.Button(victory, "Map", () => pauseMenu.VictoryGame(false));
            Inspector.Button(victory, "Replay", pauseMenu.RestartGameAfterWin);

            GameObject bonuses = Inspector.Child(canvas, "Bonuses");
            // The order is Bomb, RenriLia, Paw, the same as the map's shop, its counters and the
            // pre-level bonus buttons.
            var bonusButtons = new[] { BonusType.Bomb, BonusType.RenriLia, BonusType.Paw }.Select(type => BonusButton(bonuses, type, buyProposal)).ToArray();
            bonuses.AddComponent<BonusManager>().Set("BonusButtons", bonusButtons).Set("SwipeControl", swipeControl);
            GameObject ability = Inspector.Child(canvas, "SuperCatAbility");
            ability.AddComponent<Animator>();
            ability.AddComponent<ButtonLongPress>();
            var abilityButton = ability.AddComponent<SuperCatAbilityButton>()
                .Set("emptyImage", Inspector.Add<Image>(ability, "Empty")).Set("fillingImage", Inspector.Add<Image>(ability, "Filling"))
                .Set("ps_Ready", Inspector.Panel(ability, "PS_Ready"));

            GameObject tiles = new GameObject("TileSystem");
            // One tilemap for each layer, named after it. The Cell and SubMark prefabs carry an
            // AutoSetTile set to Cells and Submarks.
            var tileSystem = tiles.AddComponent<TileSystem>().Set("tilemaps", new[] { TilemapLayer.Cells, TilemapLayer.Submarks, TilemapLayer.Walls }
                .Select(layer => new GameTilemapReference { layer = layer, tilemap = Inspector.Add<Tilemap>(tiles, layer.ToString()) }).ToArray());
            GameObject tutorial = Inspector.Panel(canvas, "Tutorial");

            // Sizes are in rows: the ground is a full Row square and a spawn point a 0.9 Row
            // square. With Row 1, a slide point's strip spans x -0.25 to 0.25 and y -0.3144 to
            // -0.2144.
            generator.Set("cellPrefab", Cell()).Set("groundPrefab", Solid("Ground", 9, Row, Row))
                .Set("wallPrefab", Edge("Wall", 11, 0.02f, false)).Set("portalPrefab", Edge("Portal", 14, 0.1f, true))
                .Set("platformPrefabs", new[] { "Saw", "Rocket", "Trap" }.Select(Platform).ToArray())
                .Set("spawnpointPrefab", Trigger("SpawnPoint", 12, 0.9f * Row, 0.9f * Row))
                .Set("slidepointPrefab", Trigger("SlidePoint", 13, 0.5f * Row, 0.1f, 0.2644f))
                .Set("placeHolderPrefab", PlaceHolder()).Set("flyingMealPrefab", FlyingMeal())
                .Set("bossProgressBar", bossBar).Set("bossProgressBarText", Inspector.Text(bossBar.gameObject, "Text"))
                .Set("bossBubble", bossBubble).Set("genericSimpleMark", Mark()).Set("superCatAbilityButton", abilityButton)
                .Set("submarkPrefab", SubMark()).Set("plates", plates)
                .Set("visitorCatPrefab", Inspector.Prefab("VisitorCat", Cat)).Set("bossPrefab", Inspector.Prefab("BossCat", Cat)).Set("birthdayPrefab", Birthday())
                .Set("visitorsPositions", positions)
                .Set("tutorial", tutorial.AddComponent<InitTutorial>().Set("prompts", new GameObject[0]).Set("placeForPrompt", tutorial.transform))
                .Set("stableSprite", Sprite(Inspector.Child(canvas, "Stable"))).Set("tileSystem", tileSystem);
            generator.VictoryPanel = victoryPanel;
            generator.BuyExtraStepsPanel = extraStepsPanel;
        }

        static SpriteRenderer Sprite(GameObject go)
        {
            return go.AddComponent<SpriteRenderer>();
        }

        static Text Offer(GameObject panel, string name)
        {
            return Inspector.Text(Inspector.Child(panel, name), "Text", "+{X}");
        }

        static ImageCountElement Count(GameObject parent)
        {
            return Inspector.ImageCount(Inspector.Child(parent, "Reward"));
        }

        static Plate Plate(GameObject parent, int index)
        {
            GameObject plate = Inspector.Panel(parent, "Plate_" + index);
            plate.transform.position = new Vector3((index - 1) * 1.5f, 3f, 0f);
            // One food image for each SimpleMarkType value, named Food_<type>, so the count
            // follows the enum.
            var images = Enum.GetValues(typeof(SimpleMarkType)).Cast<SimpleMarkType>().Select(t => Inspector.Add<Image>(plate, "Food_" + t)).ToArray();
            var component = plate.AddComponent<Plate>()
                .Set("plateFoodImages", images).Set("plateBossImage", Inspector.Add<Image>(plate, "BossFood"))
                .Set("plateSprites", Inspector.Child(plate, "PlateSprites")).Set("platterSprites", Inspector.Panel(plate, "PlatterSprites"));
            component.aimForFlyingFood = Inspector.Child(plate, "Aim").transform;
            return component;
        }

        static BonusButton BonusButton(GameObject parent, BonusType type, BuyProposalPanel buyProposal)
        {
            Button button = Inspector.Button(parent, type + "Bonus");
            button.gameObject.AddComponent<Animator>();
            var bonusButton = button.gameObject.AddComponent<BonusButton>()
                .Set("counterText", Inspector.Text(button.gameObject, "Count")).Set("imagePlus", Inspector.Child(button.gameObject, "Plus"))
                .Set("buyProposalPanel", buyProposal);
            bonusButton.type = type;
            return bonusButton;
        }

        /// <summary>
        /// The map builder calls this too. Everything it wires is either made here or loaded from
        /// settings.
        /// </summary>
        internal static BuyProposalPanel BuyProposal(GameObject parent)
        {
            GameObject panel = Inspector.Panel(parent, "BuyProposalPanel");
            Button bonus = Inspector.Button(panel, "BuyBonus");
            Inspector.Text(bonus.gameObject, "TextCost");
            Button life = Inspector.Button(panel, "BuyLifes");
            Inspector.Text(life.gameObject, "TextCost");
            var lifeBuy = life.gameObject.AddComponent<LifeBuyButton>().Set("type", LifeBuyType.SimpleLife);
            lifeBuy.consumableItemSettings = Inspector.Settings<ConsumableItemSettings>("LifeRestoreItemSettings");
            // Resumes through the static call, which needs no PauseMenu instance; the map scene
            // builds none.
            Inspector.Button(panel, "Close", () => { panel.SetActive(false); PauseMenu.ResumeGameWithoutOpenMenuStatic(); });
            return panel.AddComponent<BuyProposalPanel>()
                .Set("bonusBuyButton", bonus.gameObject.AddComponent<BonusBuyButton>()).Set("lifeBuyButton", lifeBuy)
                .Set("pawItemSettings", Inspector.Settings<ConsumableItemSettings>("PawItemSettings"))
                .Set("bombItemSettings", Inspector.Settings<ConsumableItemSettings>("BombItemSettings"))
                .Set("renriLiaItemSettings", Inspector.Settings<ConsumableItemSettings>("RenriLiaItemSettings"))
                .Set("titleText", Inspector.Text(panel, "Title")).Set("pawLocId", "bonus_paw").Set("bombLocId", "bonus_bomb")
                .Set("renriliaLocId", "bonus_renrilia").Set("lifesLocId", "restore_lifes")
                .Set("bonusImage", Inspector.Add<Image>(panel, "BonusImage")).Set("countText", Inspector.Text(panel, "Count"))
                .Set("bonusImages", new Sprite[Enum.GetValues(typeof(BonusType)).Length]);
        }

        static MarkEffectsSettings MarkEffects()
        {
            var settings = Inspector.Settings<MarkEffectsSettings>("MarkEffectsSettings");
            // Each effect entry gets a blank prefab named after the entry, holding only a
            // ParticleSystem.
            foreach (MarkEffectSetting setting in settings.settings)
                setting.prefab = Inspector.Prefab(setting.name, p => p.AddComponent<ParticleSystem>());
            return settings;
        }

        // ---- the prefabs of the board ----

        static GameObject Cell()
        {
            return Inspector.Prefab("Cell", p =>
            {
                // Layer 2 is Unity's built-in Ignore Raycast layer, so 2D physics queries that use
                // the default mask pass through cells.
                p.layer = 2;
                p.AddComponent<BoxCollider2D>().size = new Vector2(0.9f * Row, 0.9f * Row);
                p.AddComponent<AutoSetTile>().Set("layer", TilemapLayer.Cells);
            });
        }

        /// <summary>A solid, static box: the ground one row below the lowest cells of a column.</summary>
        static GameObject Solid(string name, int layer, float width, float height)
        {
            return Inspector.Prefab(name, p =>
            {
                p.layer = layer;
                p.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
            });
        }

        /// <summary>
        /// A trigger box, lowered by drop: a slide point's box is a thin strip at the point the game probes,
        /// 0.2644 below the cell's centre, so a falling mark enters it about when it reaches the cell.
        /// </summary>
        static GameObject Trigger(string name, int layer, float width, float height, float drop = 0f)
        {
            return Inspector.Prefab(name, p =>
            {
                p.layer = layer;
                // The tag is the prefab's name, so SpawnPoint and SlidePoint must be defined tags.
                // Unity throws when an undefined tag is assigned.
                p.tag = name;
                var box = p.AddComponent<BoxCollider2D>();
                box.size = new Vector2(width, height);
                // A negative y offset lowers the box by drop, while the object itself stays at the
                // cell's centre.
                box.offset = new Vector2(0f, -drop);
                box.isTrigger = true;
            });
        }

        /// <summary>
        /// A wall or a portal: a thin box on the cell's right edge (turned, on another edge), so the
        /// point halfway to the next cell lies in it. A down wall's top stays at the cell's bottom edge.
        /// </summary>
        static GameObject Edge(string name, int layer, float thickness, bool trigger)
        {
            return Inspector.Prefab(name, p =>
            {
                p.layer = layer;
                var box = p.AddComponent<BoxCollider2D>();
                box.size = new Vector2(thickness, 0.9f * Row);
                // Puts the box's inner side 0.005 inside the cell's right edge. With Row 1, a wall
                // (0.02) spans x 0.495 to 0.515 and a portal (0.1) spans x 0.495 to 0.595; both
                // cover x 0.5.
                box.offset = new Vector2(0.5f * (Row + thickness) - 0.005f, 0f);
                box.isTrigger = trigger;
                // The portal is told apart by its name alone.
                if (name == "Portal")
                    p.AddComponent<Portal>();
            });
        }

        static GameObject Platform(string name)
        {
            return Inspector.Prefab(name, p =>
            {
                p.layer = 16;
                // The box keeps the collider's default size.
                p.AddComponent<BoxCollider2D>().isTrigger = true;
                p.AddComponent<PlatformMark>();
            });
        }

        static GameObject PlaceHolder()
        {
            return Inspector.Prefab("PlaceHolder", p =>
            {
                p.layer = 8;
                // Same layer 8 and same 0.9 Row by Row box as the mark, so the tag is what sets it
                // apart.
                p.tag = "PlaceHolder";
                p.AddComponent<BoxCollider2D>().size = new Vector2(0.9f * Row, Row);
            });
        }

        static GameObject FlyingMeal()
        {
            return Inspector.Prefab("FlyingMeal", p =>
            {
                p.AddComponent<TrailRenderer>();
                Sprite(Inspector.Child(p, "Sprite"));
                p.AddComponent<FlyScript>();
            });
        }

        /// <summary>The generic mark: a falling body on the "Marks" layer, narrower than a cell, a row high.</summary>
        static GameObject Mark()
        {
            return Inspector.Prefab("SimpleMark", p =>
            {
                p.layer = 8;
                p.AddComponent<BoxCollider2D>().size = new Vector2(0.9f * Row, Row);
                // With a gravity scale of 3, the mark accelerates three times as fast as the
                // project's 2D gravity alone would pull it.
                p.AddComponent<Rigidbody2D>().gravityScale = 3f;
                p.AddComponent<Animator>();
                Sprite(Inspector.Child(p, "Sprite"));
                Sprite(Inspector.Child(p, "numberSprite"));
                Sprite(Inspector.Child(p, "chainSprite"));
                Inspector.Add<ParticleSystem>(p, "PartPS").gameObject.AddComponent<ParticleSystemRenderer>();
                Inspector.Add<ParticleSystem>(p, "ExtraPS");
                Inspector.Add<ParticleSystem>(p, "LightPS");
                p.AddComponent<SimpleMark>();
            });
        }

        static GameObject SubMark()
        {
            return Inspector.Prefab("SubMark", p =>
            {
                p.layer = 10;
                p.AddComponent<BoxCollider2D>().size = new Vector2(0.9f * Row, 0.9f * Row);
                p.AddComponent<Animator>();
                p.AddComponent<AutoSetTile>().Set("layer", TilemapLayer.Submarks);
                Sprite(Inspector.Child(p, "Sprite"));
                // Both arrays hold one empty slot for each SimpleMarkType value.
                p.AddComponent<SubMark>().Set("subAnimators", new RuntimeAnimatorController[Enum.GetValues(typeof(SimpleMarkType)).Length])
                    .Set("tiles", new RuleTile[Enum.GetValues(typeof(SimpleMarkType)).Length]);
            });
        }

        // ---- the cats ----

        static void Cat(GameObject p)
        {
            p.AddComponent<Animator>();
            Sprite(Inspector.Child(p, "VisitorSprite"));
            Sprite(Inspector.Child(p, "Paws"));
            Sprite(Inspector.Child(Inspector.Child(p, "Bubble"), "MarkSprite"));
            // Built with no parent and handed to Engine.Prefab. Each Cat call makes a new one.
            Text counter = Inspector.Text(null, "OrderCounterText");
            p.AddComponent<Visitor>().Set("OrderCounterText", Engine.Prefab(counter.gameObject))
                .Set("orderCounterTextPlace", Inspector.Child(p, "OrderCounterPlace").transform);
        }

        static GameObject Birthday()
        {
            return Inspector.Prefab("BirthdayCats", p =>
            {
                // The two guests, Guest_0 and Guest_1, are built before the birthday cat, and each
                // is a full visitor of its own.
                var others = Enumerable.Range(0, 2).Select(i =>
                {
                    GameObject other = Inspector.Child(p, "Guest_" + i);
                    Cat(other);
                    return other.GetComponent<Visitor>();
                }).ToArray();
                GameObject main = Inspector.Child(p, "BirthdayCat");
                Cat(main);
                p.AddComponent<BirthdayVisitor>().Set("otherVisitors", others).visitorMain = main.GetComponent<Visitor>();
            });
        }
    }
}
