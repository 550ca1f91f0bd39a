/*
 * Builds a playable level when the scene starts. It loads the level settings, builds the table of
 * cells and fills it with marks. It then retypes marks until the board holds no ready-made
 * combination but still offers at least one possible move. The result goes into LevelData for the
 * Level component, and the Bar is set up with visitors and pools; then any tutorials start,
 * OnLevelGenerationCompleted is raised and unused assets are freed. Awake must run before
 * Generate, since it creates the builders, catalogs and components that Generate uses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using RenriLia.Data;
using RenriLia.Game.Combinations;
using RenriLia.Game.Marks;
using RenriLia.Game.Cats;
using RenriLia.Data.Serializable;
using RenriLia.ScoreSystem;
using RenriLia.Debug;
using RenriLia.Interface;
using RenriLia.Game.StepPrompter;
using RenriLia.Miscellaneous.InteractiveTutorial;

namespace RenriLia.Game.LevelGeneration
{
    public class LevelGenerator : MonoBehaviour
    {
        /// <summary>
        /// Static, so handlers outlive a scene unless cleared; Generate raises it once the level is
        /// fully set up and OnDestroy sets it back to null.
        /// </summary>
        public static Action OnLevelGenerationCompleted;

        [SerializeField] GameObject cellPrefab;
        [SerializeField] GameObject groundPrefab;
        [SerializeField] GameObject wallPrefab;
        [SerializeField] GameObject portalPrefab;
        [SerializeField] GameObject[] platformPrefabs;
        [SerializeField] GameObject spawnpointPrefab;
        [SerializeField] GameObject slidepointPrefab;
        [SerializeField] GameObject placeHolderPrefab;
        [SerializeField] GameObject flyingMealPrefab;

        [SerializeField] Slider bossProgressBar;
        [SerializeField] Text bossProgressBarText;
        [SerializeField] Transform bossProgressBarPlaceHolder;
        [SerializeField] BossBubble bossBubble;

        [SerializeField] GameObject genericSimpleMark;
        [SerializeField] SuperCatAbilityButton superCatAbilityButton;
        public VictoryPanel VictoryPanel;
        public BuyExtraStepsPanel BuyExtraStepsPanel;


        [SerializeField] GameObject submarkPrefab;
        [SerializeField] Plate[] plates;

        LevelSettings levelSettings;

        [SerializeField]
        GameObject visitorCatPrefab;
        [SerializeField]
        GameObject bossPrefab;
        [SerializeField]
        GameObject birthdayPrefab;
        [SerializeField]
        Transform[] visitorsPositions;

        List<int> exceptVisitors;
        List<int> exceptBoss;
        Order[] orders;
        int[] probabilityModifiers;

        TableBuilder tableBuilder;
        Table table;
        MarkGenerator markGenerator;
        MarkCollection markCollection;
        ObjectsPool submarksPool;
        ObjectsPool placeHoldersPool;
        ObjectsPool flyingMealPool;

        Level level;
        CombinationFinder combinationFinder; //находит все комбинации на игровом поле
        Bar bar;

        Prompter prompter;

        [SerializeField]
        InitTutorial tutorial;

        [SerializeField]
        SpriteRenderer stableSprite;

        [SerializeField]
        TileSystem tileSystem;

        /// <summary>
        /// Number of consecutive single-mark retypes allowed before the whole board is rerolled; 30
        /// applies only until Start replaces it from the common settings.
        /// </summary>
        int NumberOfTryBeforeRegenerate = 30;
        /// <summary>
        /// Overwritten by ReadLevelSettingsFromJSON and later passed into BarInitData.
        /// </summary>
        int visitorsOnTableCount = 3;

        void Awake()
        {
            CreateCatalogs();
            // The second call overwrites every field the first one assigns, including
            // StepManager.defaultNumSteps, so the values for SerializeManager.levelIndex are the
            // ones in effect.
            ReadLevelSettingsFromJSON(-1);
            ReadLevelSettingsFromJSON(SerializeManager.levelIndex);
   
            tableBuilder = new TableBuilder(levelSettings.areaWidth, levelSettings.firstRowY);
            markGenerator = new MarkGenerator();
            
            combinationFinder = gameObject.AddComponent<CombinationFinder>();
            bar = gameObject.AddComponent<Bar>();

            // The prompter is only added when the debug settings enable it, so prompter can stay
            // null; the AutoPlayer below is added in every case.
            if (DebugControlled.settings.prompterEnabled)
            {
                prompter = gameObject.AddComponent<Prompter>();
                prompter.StableSprite = stableSprite;
            }

            gameObject.AddComponent<AutoPlayerBot.AutoPlayer>();
        }

        public static Transform InGameObjectsCatalog { get; private set; }
        public static Transform PoolsCatalog { get; private set; }

        /// <summary>
        /// Runs on each Awake and creates fresh root objects; the pools made in Generate parent
        /// their objects under PoolsCatalog, which itself sits under InGameObjects.
        /// </summary>
        static void CreateCatalogs()
        {
            InGameObjectsCatalog = new GameObject("InGameObjects").transform;
            PoolsCatalog = new GameObject("Pools").transform;
            PoolsCatalog.SetParent(InGameObjectsCatalog);
        }
        
        void Start()
        {
            NumberOfTryBeforeRegenerate = DataManager.instance.commonSettings.NumberOfTryBeforeRegenerate;

            // Without both prefabs no level is generated and OnLevelGenerationCompleted is never
            // raised.
            if (cellPrefab != null && groundPrefab != null)
            {
               
                Generate();
            }
        }

        public void Generate()
        {
            var startFilteredSimpleTypeList = levelSettings.GetStartFilteredSimpleTypeList();
            var processFilteredSimpleTypeList = levelSettings.GetProcessFilteredSimpleTypeList();

            // If any non-zero row count is even, the tile system shifts half a row in x and y:
            // with rowSize 1 and row counts {7, 8} it moves by (0.5, 0.5).
            if (levelSettings.rowsCount.Any(e => e != 0 && e % 2 == 0))
            {
                tileSystem.transform.Translate(new Vector2(DataManager.instance.rowSize * 0.5f, DataManager.instance.rowSize * 0.5f));
            }

            table = gameObject.AddComponent<Table>();

            tableBuilder.GenerateTable(table, cellPrefab, groundPrefab, spawnpointPrefab, slidepointPrefab, wallPrefab, portalPrefab,platformPrefabs, levelSettings, tileSystem);
            // Pool sizes come from table.Count, so these pools must be created after GenerateTable
            // has filled the table.
            submarksPool = new ObjectsPool(submarkPrefab, table.Count, false, PoolsCatalog, "SubMark_");
            placeHoldersPool = new ObjectsPool(placeHolderPrefab, table.Count, false, PoolsCatalog, "PlaceHolder_");

            markCollection = markGenerator.Generate(genericSimpleMark, levelSettings, table, submarksPool, placeHoldersPool, levelSettings.customTypeMarkIndexes);
            // Sized by the mark count, which exists only once markGenerator.Generate has returned.
            flyingMealPool = new ObjectsPool(flyingMealPrefab, markCollection.Count, true, PoolsCatalog, "FlyingMeal_");

            // The loop ends only when the board has no ready combination and CheckPreCombinations
            // reports a possible move. Each pass that finds a combination retypes one random mark
            // of it, unless that mark is customized.
            var foundComb = combinationFinder.GetCombination(markCollection, true);
            int regenerationCount = 0;
            while (foundComb != null || !combinationFinder.CheckPreCombinations(markCollection))
            {
                regenerationCount++;
                if (foundComb != null)
                {
                    int randomIndex = UnityEngine.Random.Range(0, foundComb.Length);
                    SimpleMark randomMarkOfComb = foundComb[randomIndex];
                    if(!randomMarkOfComb.isCustomized)
                        randomMarkOfComb.ChangeType(SimpleMarkType.None, false, true, startFilteredSimpleTypeList ,false);
                }

                // Example: with NumberOfTryBeforeRegenerate at 30, the 31st consecutive pass
                // rerolls every mark and restarts the count at 0.
                if (regenerationCount > NumberOfTryBeforeRegenerate)
                {
                    markGenerator.Regenerate(markCollection, table, levelSettings.customTypeMarkIndexes, startFilteredSimpleTypeList);
                    regenerationCount = 0;
                }

                foundComb = combinationFinder.GetCombination(markCollection, true);

                // A board with neither a combination nor a possible move is rerolled at once
                // instead of waiting for the try limit.
                if (foundComb == null && !combinationFinder.CheckPreCombinations(markCollection))
                {
                    markGenerator.Regenerate(markCollection, table, levelSettings.customTypeMarkIndexes, startFilteredSimpleTypeList);
                    regenerationCount = 0;
                    foundComb = combinationFinder.GetCombination(markCollection, true);
                }
            }

            // CheckPostGenerateThings creates the bubble list that hasBubbledMarks and
            // StartFlyOfBubbles rely on, so it has to run before either is used.
            markCollection.CheckPostGenerateThings();
            table.CreateAdditionObjects(markCollection);
            markCollection.CheckSlidePointOnStaticMarks();

            LevelData levelData = new LevelData(table, markCollection, combinationFinder, levelSettings.firstRowY, 
                startFilteredSimpleTypeList, processFilteredSimpleTypeList,
                levelSettings.starsCost, superCatAbilityButton, levelSettings);
            // Level is initialized before the Bar because barInitData carries the level.
            level = gameObject.AddComponent<Level>();


            level.Initialize(this, levelData);

            BarInitData barInitData = new BarInitData(visitorCatPrefab, bossPrefab, birthdayPrefab, visitorsOnTableCount,
                orders, visitorsPositions, level, bossProgressBar, bossBubble, flyingMealPool, plates, bossProgressBarText);
            bar.Initialize(barInitData);

            // A negative index means no tutorial; the interactive tutorial below follows the same
            // rule.
            if (levelSettings.tutorialIndex >= 0)
            {
                tutorial.Initialize(levelSettings.tutorialIndex);
            }

            if (levelSettings.interactiveTutorialIndex >= 0)
            {
                InteractiveTutorialSystem.instance.EnableInteractiveTutorial(levelSettings.interactiveTutorialIndex);
            }

          

            OnLevelGenerationCompleted?.Invoke();

            // Started last, after the level is ready and the completion handlers have run.
            StartCoroutine(CleanUpResources());
        }

        IEnumerator CleanUpResources()
        {
            // A realtime wait, so it still elapses while Time.timeScale is 0.
            yield return new WaitForSecondsRealtime(1f);
            Resources.UnloadUnusedAssets();
            System.GC.Collect();
        }

        /// <summary>
        /// Copies the per-level values into fields; the two lists are new List objects built from
        /// the settings' arrays, so changing them leaves the settings untouched.
        /// </summary>
        void ReadLevelSettingsFromJSON(int levelIndex)
        {
            LevelSettings levelSettings = Configurations.GetLevelSettings(levelIndex);
            this.levelSettings = levelSettings;
            this.visitorsOnTableCount = levelSettings.visitorsOnTableCount;
            this.orders = levelSettings.GetOrders();
            this.exceptBoss = new List<int>(levelSettings.exceptBoss);
            this.exceptVisitors = new List<int>(levelSettings.exceptVisitors);
            this.probabilityModifiers = levelSettings.GetProbabilityModifiers();

            StepManager.defaultNumSteps = this.levelSettings.DefaultNumSteps;
        }

        void OnDestroy()
        {
            // Clearing the static action drops every handler registered for this level, so no
            // later generator calls them.
            LevelGenerator.OnLevelGenerationCompleted = null;
        }
    }
}
