/*
 * Runs one match-three level from setup to victory or defeat. Initialize copies the level data,
 * fetches sibling components and raises OnLevelInitialized. Each move, bonus or row switch then
 * ends in StartMoveChecking, which starts MainCheckingProcess. That coroutine loops: it waits for
 * marks to stop, deletes combinations, moves platforms or reshuffles the board, and feeds visitors
 * until no combination is left. The isDeleting flag keeps deletion coroutines from overlapping,
 * and numOfCheckingNow stops StartMoveChecking from launching a second checking loop. When the
 * bar's orders are complete, CheckEndOfGame enters final mode, turns remaining steps into exploder
 * marks and finally calls Victory; running out of steps first opens the defeat panel. Victory and
 * Defeat write level history, PlayerPrefs counters and analytics events, and several static fields
 * are shared with other classes for the lifetime of the scene.
 */
using UnityEngine;
using RenriLia.Game.Cats;
using RenriLia.Game.Marks;
using RenriLia.Game.Combinations;
using RenriLia.Game.Levels;
using RenriLia.InputSystem;
using RenriLia.Data;
using RenriLia.Sounds;
using RenriLia.ScoreSystem;
using RenriLia.Interface;
using RenriLia.Services;
using RenriLia.Game.Bonuses;
using RenriLia.Debug;
using RenriLia.Data.Serializable;
using static RenriLia.Services.AnalyticsParameters;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System;
using UnityEngine.SceneManagement;
using RenriLia.Miscellaneous;
using RenriLia.Miscellaneous.SuperCats;
using RenriLia.Miscellaneous.DailyTasks;
using RenriLia.Testing;


namespace RenriLia.Game.LevelGeneration
{
    /// <summary>
    /// Component that must sit on the same GameObject as SwipeControl, ScoreManager, StepManager,
    /// Bar, AutoPlayer and PauseMenu, because Initialize looks them up with GetComponent rather
    /// than taking them as arguments.
    /// </summary>
    public class Level : MonoBehaviour
    {
        /// <summary>
        /// Handler type for OnLevelInitialized; the sender passed is the Level itself.
        /// </summary>
        public delegate void LevelInitialized(object sender);
        /// <summary>
        /// Raised once at the very end of Initialize, after fields, components and mechanic flags
        /// are set, so subscribers can already read the level through the static level field.
        /// Cleared in OnDestroy so handlers from a finished scene do not stay attached.
        /// </summary>
        public static event LevelInitialized OnLevelInitialized;

        /// <summary>
        /// Handler type for OnStableState, with no arguments.
        /// </summary>
        public delegate void StableState();
        /// <summary>
        /// Raised when a checking process ends while the level is not finished, and again from
        /// ContinueGame; cleared in OnDestroy together with OnLevelInitialized.
        /// </summary>
        public static event StableState OnStableState;

        /// <summary>
        /// Static handle to the current level, set in Initialize before OnLevelInitialized fires
        /// and set to null in OnDestroy; Restart calls Defeat through it.
        /// </summary>
        public static Level level;

        /// <summary>
        /// Fetched from this GameObject in Initialize; gives the score for stars, tracks score
        /// multiplying and unfolds each pass's ScoreContainer.
        /// </summary>
        public ScoreManager scoreManager;
        /// <summary>
        /// Fetched in Initialize; every lock and unlock of the board goes through its OnPlayable
        /// and OffPlayable, and its isPlayable gates bot steps and StartCheckingIfIsPlayable.
        /// </summary>
        public SwipeControl swipeControl;

        ///<summary>
        /// Отвечает за количество ходов на текущем уровне
        ///</summary>
        private StepManager stepManager;

        /// <summary>
        /// Taken from LevelData in Initialize; nearly every board operation here passes it to
        /// combinationFinder.
        /// </summary>
        public MarkCollection markCollection;
        /// <summary>
        /// Taken from LevelData; used for slide probabilities after deletions and for moving marks
        /// on platforms.
        /// </summary>
        private Table table;
        /// <summary>
        /// Taken from LevelData; finds and deletes combinations and also holds the FinalMode and
        /// bomb madness state switched here.
        /// </summary>
        public CombinationFinder combinationFinder;

        ///<summary>
        /// Координата центра клетки нижней линии
        ///</summary>
        public float FirstRowY { get; private set; }

        ///<summary>
        /// Количество возможных видов фишек
        ///</summary>
        public int MarkTypeCount { get; private set; }

        ///<summary> Количество очков, необходимое для получения звезд</summary>
        public int[] starsCost { get; private set; }

        /// <summary>
        /// Visitor orders: isCompleted decides victory, isAwaitingFlyingMeals delays unlocking the
        /// board, and FeedVisitors receives each pass's ScoreContainer.
        /// </summary>
        public Bar bar;

        /// <summary>
        /// Bot component fetched in Initialize; its PlayStep is started by AutoPlayStep when
        /// temporary bot mode or the debug autoplay setting asks for it.
        /// </summary>
        private AutoPlayerBot.AutoPlayer autoPlayer;

        /// <summary>
        /// Taken from the LevelGenerator; activated and initialised with score and starsCost in
        /// OpenVictoryPanel.
        /// </summary>
        private VictoryPanel vicPanel;
        /// <summary>
        /// Taken from the LevelGenerator; OpenDefeatPanel calls its Initialize when steps run out.
        /// </summary>
        private BuyExtraStepsPanel buyExtraStepsPanel;

        /// <summary>
        /// Created with AddComponent in Initialize rather than fetched; filled from each pass's
        /// ScoreContainer during checking.
        /// </summary>
        public SuperCatAbilityManager superCatAbilityManager;

        /// <summary>
        /// Fetched in Initialize; OnApplicationPause opens it on resume when the debug setting asks
        /// for it.
        /// </summary>
        public PauseMenu pauseMenu;

        /// <summary>
        /// Settings of the loaded level, used for the mechanic scans, the boss and honey cat check,
        /// and the version sent with testing data.
        /// </summary>
        private LevelSettings currentSettings;

        ///<summary>
        ///  Идет ли сейчас главный проверяющий процесс
        ///</summary>
        public  bool checkIsRunning;

        ///<summary>
        ///  Нам нужно, чтобы удаление шариков, выполнялось последовательно, 
        ///  поэтому переменная флага
        ///</summary>
        private bool isDeleting;
        //нужно, чтобы отличать ситуации, когда попап поставлен на паузу
        //введен в связи с tweenовыми анимациями
        public static bool onPaused;

#region Time Mode
        /// <summary>
        /// Static time-mode flag set from the level settings; in this mode the step count is in
        /// seconds, and GiveExtraFromSteps uses secondsPerExtraInFinalMode instead of
        /// stepsPerExtraInFinalMode.
        /// </summary>
        public static bool isTimeMode;
        /// <summary>
        /// Only written when the loaded level is in time mode, so on other levels it keeps whatever
        /// value an earlier level left.
        /// </summary>
        public static int defaultTimeInTimeMode;
#endregion

        /// <summary>
        /// нужно для оптимизации поиска комбинаций
        /// </summary>
        private bool containsIce; //нужно, чтобы искать разбиваемые льдины только тогда, когда они есть на уровне

        /// <summary>
        /// Result of ScanForSubMarksMechanics, also copied into the static
        /// SimpleMark.levelContainsSubMarks in Initialize so marks can read it.
        /// </summary>
        private bool containsSubMarks;
        /// <summary>
        /// Result of the wall mechanic scan, also copied into SimpleMark.levelContainsWalls.
        /// </summary>
        private bool containsWalls;

        /// <summary>
        /// Time.time at the end of Initialize; Victory and Defeat subtract it from the current time
        /// to get PlayedTime.
        /// </summary>
        private float startPlayTime;

        /// <summary>
        /// Seconds spent on the level, computed in Victory or Defeat and saved to the
        /// LastPlayedLevelTime PlayerPref.
        /// </summary>
        public float PlayedTime;


#region Checking process

        /// <summary>
        /// Если меняется порядок фишек, то нужна проверка комбинаций. 
        /// Переменная просто для цикловых проверок. 
        /// Сначала доводим проверку комбинаций до конца, иногда это может быть множество 
        /// последовательностей комбинаций, а потом начинаем проверку всего сначала.
        /// </summary>
        private bool needRechecking;
        /// <summary>
        /// Set by EnableBotFor; while it is true and stepCountForTemporaryBotMode is positive, each
        /// TryToRequestAutoPlayStep uses up one bot step.
        /// </summary>
        private bool temporaryBotMode;
        /// <summary>
        /// Количество шагов, которые нужно совершить в режиме временного использования бота
        /// </summary>
        private int stepCountForTemporaryBotMode;
        /// <summary>
        /// Set by GiveExtraFromSteps whenever steps remained to convert; together with wasContinued
        /// it blocks the LastStepVictory achievement.
        /// </summary>
        private bool wasGivenExtraForSteps;
        /// <summary>
        /// Static end-of-level flag, set by CheckEndOfGame on completed orders or on spent steps,
        /// and cleared by Initialize and ContinueGame; while true, the loop converts steps to
        /// extras and skips reshuffles and bot requests.
        /// </summary>
        public static bool isFinished;
        /// <summary>
        /// Первая проверка после завершения уровня, когда за оставшиеся ходы уже выданы доп. фишки
        /// </summary>
        private bool firstCheckingAfterFinish;

        /// <summary>
        /// Score captured when the orders were first completed, before final-mode extras add to it;
        /// sent with the testing data on victory.
        /// </summary>
        private int scoreBeforeFinalMode;
        /// <summary>
        /// Steps or seconds left at that same moment; sent with the testing data and with the
        /// AppMetrica victory event.
        /// </summary>
        private int stepsOrSecondsBeforeFinalMode;
        /// <summary>
        /// Set by ContinueGame; once true, the last-step achievement and automatic testing data are
        /// no longer sent for this level.
        /// </summary>
        private bool wasContinued;

        /// <summary>
        /// Number of times ContinueGame ran on this level; reported as "Extra Turns Buys" and, plus
        /// one, with the steps-end event.
        /// </summary>
        public int continuationCounter;
#endregion

        /// <summary>
        /// Cleared once ScoreManager.DecrementStepCountForMultiply returns false, which is called
        /// once per stable board at the end of a check.
        /// </summary>
        private bool scoreMultiplyingIsEnabled;

        /// <summary>
        /// Incremented on the first step of MainCheckingProcess and decremented as its last step,
        /// so StartMoveChecking sees a non-zero value for as long as a process is alive.
        /// </summary>
        public int numOfCheckingNow { get; private set; }

        /// <summary>
        /// Set by EnableBombMadnessFor and cleared once
        /// combinationFinder.DecrementStepCountForBombMadnessMode returns false on a stable board.
        /// </summary>
        public bool BombMadnessModeIsEnabled { get; private set; }

        /// <summary>
        /// Включает физику в сцене
        /// </summary>
        public void EnablePhysics()
        {
            // physicsIsEnabled starts false, so the first call, made in Initialize, really sets
            // Physics2D.autoSimulation; later repeated calls do not write it again.
            if (!physicsIsEnabled)
            {
                // With autoSimulation on, Unity steps 2D physics by itself every fixed update,
                // which lets marks fall into free cells.
                UnityEngine.Physics2D.autoSimulation = true;
                physicsIsEnabled = true;
            }
        }

        /// <summary>
        /// Выключает физику в сцене
        /// </summary>
        public void StopPhysics()
        {
            // Mirrors EnablePhysics; deletion, platform moves and row or mark switches turn
            // simulation off for their animations and back on after them.
            if (physicsIsEnabled)
            {
                UnityEngine.Physics2D.autoSimulation = false;
                physicsIsEnabled = false;
            }
        }

        /// <summary>
        /// Length of the current chain of deletion waves: 1 on a stable board, plus one after each
        /// deletion; it drives combo sounds, the LongCombo event and GetComboMultiplier.
        /// </summary>
        public static int ComboCounter { get; set; }
        /// <summary>
        /// Set when ComboCounter reaches RenriLiaMiltiplierCost, and reset to false in Initialize
        /// and whenever the board becomes stable.
        /// </summary>
        public static bool ComboExtraRequest { get; set; }
        public static int ComboExtraRequestIndex { get; set; }
        /// <summary>
        /// Reset to 0 in Initialize so a count left from the previous screen does not carry over.
        /// </summary>
        public static int ComboExtraRequestCounter { get; set; } //счетчик комбинаций по ходу игры

        /// <summary>
        /// The order of steps matters: level data, the static level field and the components must
        /// all be set before OnLevelInitialized fires, since subscribers read them.
        /// </summary>
        public void Initialize(LevelGenerator levelGenerator, LevelData levelData)
        {
            // isFinished is static and so survives from the last level; without this reset the new
            // level would start in the finished state.
            isFinished = false;

            // теперь в поля класса можно записать данные для уровня
            table = levelData.table;
            markCollection = levelData.markCollection;

            combinationFinder = levelData.combinationFinder;

            FirstRowY = levelData.firstRowY;
            MarkTypeCount = levelData.markTypeCount;

            starsCost = levelData.starsCost;

            currentSettings = levelData.levelSettings;

            // Published before the component lookups and the event so that everything after this
            // line can reach the level through Level.level.
            level = this;

#region Инициализация компонентов уровня
            swipeControl = GetComponent<SwipeControl>();
            scoreManager = GetComponent<ScoreManager>();
            stepManager = GetComponent<StepManager>();
            bar = GetComponent<Bar>();
            autoPlayer = GetComponent<AutoPlayerBot.AutoPlayer>();

            vicPanel = levelGenerator.VictoryPanel;

            // A new SuperCatAbilityManager is added on every call, then wired to the ability
            // button from the level data.
            superCatAbilityManager = gameObject.AddComponent<SuperCatAbilityManager>();
            superCatAbilityManager.Initialize(levelData.superCatAbilityButton);

            pauseMenu = GetComponent<PauseMenu>();
#endregion

            // 1 is the base value for a chain; the first deletion wave raises it to 2.
            ComboCounter = 1;

#region CheckTimeMode
            isTimeMode = levelData.levelSettings.timeMode;
            buyExtraStepsPanel = levelGenerator.BuyExtraStepsPanel;

            // In steps mode this branch is skipped and defaultTimeInTimeMode is left as it was.
            if (isTimeMode)
            {
                defaultTimeInTimeMode = levelData.levelSettings.DefaultTime;
            }
#endregion
            SoundSystem.instance.PlayMusic(Music.Level, true);
            // Because physicsIsEnabled starts false, this turns 2D auto simulation on for the
            // level.
            EnablePhysics();
            onPaused = false;

#region Level Optimization
            // Mechanics are scanned once here so the checking loop can skip work; for instance
            // containsIce gates the search for breakable ice on every pass.
            containsSubMarks = currentSettings.ScanForSubMarksMechanics();
            containsWalls = currentSettings.ScanForMechanic(LevelMechanicType.Wall);
            containsIce = currentSettings.ScanForMechanic(LevelMechanicType.Ice);

            // Static copies on SimpleMark so individual marks can read these flags without a
            // reference to the level.
            SimpleMark.levelContainsSubMarks = containsSubMarks;
            SimpleMark.levelContainsWalls = containsWalls;
#endregion

            //сброс комбинации, на тот случай если она зависла на прошлом экране
            ComboExtraRequest = false;
            ComboExtraRequestCounter = 0;

            //Вызов метода инициализации компонентов классов, которые подписаны на событие, полагается:
            //1) Получение данных из сериализуемого объекта 
            //2)и Сама инициализация компонента
            if (OnLevelInitialized != null)
                OnLevelInitialized(this);

            // Tags crash reports with the current level index as a string.
            Fabric.Crashlytics.Crashlytics.SetKeyValue("level_index", SerializeManager.levelIndex.ToString());

            // Starts a DevToDev progression named after the level, for example "Level_12" for
            // index 12; Victory and Defeat end it under the same name.
            if (DebugControlled.settings.enableD2DEvents)
            {
                DevToDev.LocationEventParams locationEventParams = new DevToDev.LocationEventParams();

                var levelName = string.Format("Level_{0}", SerializeManager.levelIndex.ToString());
                locationEventParams.SetSource(levelName);

                DevToDev.Analytics.StartProgressionEvent(levelName, locationEventParams);
            }

            // Reference point for PlayedTime, taken last so that setup time is not counted.
            startPlayTime = Time.time;
        }

        /// <summary>
        /// True for either a boss level or a honey cat level.
        /// </summary>
        public bool CurrentLevelIsBossOrHoneyCat()
        {
            return currentSettings.IsBoss || currentSettings.IsHoneyCat;
        }

        /// <summary>
        /// Source - только если мы вызываем эту функцию до DeleteCombinations
        /// </summary>
        public Combination GetPreCombination(ref Direction SwapDirection, bool randomStart, List<SimpleMarkType> preferTypes = null)
        {
            // Thin wrapper over the finder with this level's collection; the finder writes the
            // swap direction back through the ref parameter.
            return combinationFinder.GetPreCombination(markCollection, randomStart, ref SwapDirection, preferTypes);
        }

        /// <summary>
        /// Asks the finder for a mark of the given extra type in this level's collection;
        /// randomStart is passed straight through.
        /// </summary>
        public SimpleMark GetCustomExtraMark(ExtraMarkType extraType, bool randomStart)
        {
            return combinationFinder.GetCustomExtraMark(markCollection, extraType, randomStart);
        }

        #region IEnumerator методы для коллекции

        /// <summary>
        /// Если удаление еще не запущено, то удаляем комбинации с коллекции
        /// </summary>
        /// <param name="scoreContainer">Куда будут заноситься данные об очках</param>
        public IEnumerator DeleteCombinations(ScoreContainer scoreContainer)
        {
            // A call made while another deletion is running finishes at once and deletes nothing;
            // MainCheckingProcess waits on the same flag before it starts its loop.
            if (!isDeleting)
            {
                isDeleting = true;

                // Physics is paused while the finder animates the deletion and resumed afterwards
                // so the remaining marks can fall.
                StopPhysics();

                // Deletes every current combination, filling scoreContainer and passing the bar to
                // the finder.
                yield return StartCoroutine(combinationFinder.DeleteAllCombinations(markCollection, scoreContainer, bar));

                // One increment per deletion wave, so in a chain of three waves ComboCounter goes
                // 1, 2, 3, 4.
                IncrementComboCounter();

                EnablePhysics();

                ResetHot();

                ScreenshotLogingSystem.MakeScreenShot();

                // isDeleting stays true until the slide step finishes, so the checking loop does
                // not resume mid-slide.
                yield return StartCoroutine(table.StartSlideProbabilities());

                isDeleting = false;
            }
        }

        /// <summary>
        /// Example: the first wave makes the counter 2 with no sound, the second makes it 3 and
        /// plays combo sound 0, the third makes it 4 and plays sound 1.
        /// </summary>
        private static void IncrementComboCounter()
        {
            ComboCounter++;
            if (ComboCounter > 2)
                SoundSystem.instance.PlayComboSequenceSound(ComboCounter - 3);

            // Equality, not greater-or-equal, so within one chain the request is raised only as
            // the counter passes that exact value.
            if (ComboCounter == DataManager.instance.commonSettings.RenriLiaMiltiplierCost)
                ComboExtraRequest = true;
        }

        /// <summary>
        /// хелпер, для того чтобы удалять что-то кастомное.
        /// </summary>
        public IEnumerator DeleteCustomCombination(Combination customCombination, ScoreContainer scoreContainer, Bar bar)
        {
            // A null combination or an already running deletion makes the coroutine end at once
            // without deleting.
            if (!isDeleting && customCombination != null)
            {
                isDeleting = true;

                StopPhysics();

                // Same sequence as DeleteCombinations, except the finder deletes only the given
                // marks.
                yield return StartCoroutine(combinationFinder.DeleteCustomCombination(markCollection, customCombination, scoreContainer, bar));

                IncrementComboCounter();

                EnablePhysics();

                ResetHot();

                ScreenshotLogingSystem.MakeScreenShot();

                yield return StartCoroutine(table.StartSlideProbabilities());

                isDeleting = false;
            }
        }
        #endregion

        /// <summary>
        /// Перетасовка всех фишек на столе «Эмма»
        /// </summary>
        /// <param name="exceptNotChangeAble">Игнорировать ли не меняемые марки</param>
        /// <param name="DeleteSubMarks">Удалить все подмарки</param>
        public void RetypeAllMarks(bool exceptNotChangeAble, bool DeleteSubMarks)
        {
            // The submarks are deleted into a new ScoreContainer that is then dropped, so that
            // score never reaches scoreManager.
            if (DeleteSubMarks) combinationFinder.DeleteAllSubMarks(markCollection, new ScoreContainer());

            // Marks are retyped until the board has no ready combination and at least one possible
            // move; neighbours are rebuilt after each retype, before the checks run.
            do
            {
                markCollection.RetypeAllMarks();
                SetAllNeighbors();
            } while (combinationFinder.CheckCombinations(markCollection) || !combinationFinder.CheckPreCombinations(markCollection));

            // Runs once after the loop, not on every retype.
            markCollection.ResetTemporarilyChangeable();

            ResetHot();
        }

        /// <summary>
        /// Deletes every mark on the board as one custom combination; if a deletion is already
        /// running it returns without doing anything.
        /// </summary>
        public IEnumerator DeleteAllMarks()
        {
            if (isDeleting) yield break;

            isDeleting = true;

            // The board is locked and, unlike the other deletion coroutines, input is not unlocked
            // here when the work ends.
            OffPlayable();
            StopPhysics();

            ScoreContainer blankContainer = new ScoreContainer();

            // Sub-generation is reset before the marks are deleted.
            markCollection.ResetSubGenerating();

            // The score goes into blankContainer, which is never unfolded, and ComboCounter is not
            // incremented here.
            yield return StartCoroutine(combinationFinder.DeleteCustomCombination(markCollection, markCollection.AllMarks(), blankContainer, bar));

            // Neighbour links are rebuilt after the board is cleared.
            SetAllNeighbors();

            EnablePhysics();
            ResetHot();

            isDeleting = false;
        }

        /// <summary>
        /// Проверка всех позиций «Эммы» на комбинации  
        /// </summary>
        public bool CheckCombinations()
        {
            // True when any combination is ready on the board right now; MainCheckingProcess uses
            // it to choose between its stable branch and its deletion branch.
            return combinationFinder.CheckCombinations(markCollection);
        }

        public void SetAllNeighbors()
        {
            markCollection.SetAllNeighbors();
        }

        /// <summary>
        /// Делает стол играбельным.
        /// </summary>
        public void OnPlayable()
        {
            // Delegates to SwipeControl; MainCheckingProcess calls it once the board is stable.
            swipeControl.OnPlayable();
        }

        /// <summary>
        /// Делает стол не играбельным
        /// </summary>
        public void OffPlayable()
        {
            // Delegates to SwipeControl; used before animations and when the level ends.
            swipeControl.OffPlayable();
        }

        /// <summary>
        /// Enables or disables the SwipeControl component as a whole, separately from the playable
        /// state that OnPlayable and OffPlayable switch.
        /// </summary>
        public void SwipeControlSetActive(bool value)
        {
            this.swipeControl.enabled = value;
        }

        /// <summary>
        /// Включена ли физика на сцене
        /// </summary>
        private bool physicsIsEnabled = false;

        /// <summary>
        /// Перезапускает уровень
        /// </summary>
        public void Restart(RestartMoment restartMoment)
        {
            // Clears the static pause flag before the scene reloads, so the reloaded level does
            // not start paused.
            onPaused = false;

            // Time scale is set through the debug control before leaving the scene.
            DebugControlled.SetTimeScale();

            // A restart after victory is never counted as a defeat.
            if (restartMoment != (RestartMoment.AfterVictory))
            {
                // If steps were already spent, the attempt counts as a defeat; Defeat gets false
                // so it does not load the map, and the LevelLoading scene below is loaded instead.
                if (!StepManager.StepsNotSpent()) level.Defeat(false);
            }

            //Отправка событий на сервер для аналитики
            if (DebugControlled.settings.enableLogEvents)
            {
                // Each RestartMoment value logs its own Firebase event with the level index.
                switch (restartMoment)
                {
                    case RestartMoment.BeforeVictoryOrDefeat:
                            FirebaseSystem.instance.LogEvent(AnalyticsEventType.RestartPlayingLevel, new LevelIndexParameter(SerializeManager.levelIndex).AsParameter());
                    break;

                    case RestartMoment.AfterVictory:
                        FirebaseSystem.instance.LogEvent(AnalyticsEventType.RestartLevelAfterVictory, new LevelIndexParameter(SerializeManager.levelIndex).AsParameter());
                    break;

                    case RestartMoment.AfterDefeat:
                        FirebaseSystem.instance.LogEvent(AnalyticsEventType.RestartLevelAfterDefeat, new LevelIndexParameter(SerializeManager.levelIndex).AsParameter());
                    break;
                }
            }

            // Reloads the level by loading the LevelLoading scene.
            SceneManager.LoadScene("LevelLoading");
        }

        /// <summary>
        /// Запускает метод проверки, если не идет проверяющий процесс
        /// </summary>
        public void StartMoveChecking()
        {
            // Because Unity runs a coroutine up to its first yield inside StartCoroutine,
            // numOfCheckingNow is already 1 when this call returns, so a second call in the same
            // frame does not start another process.
            if (numOfCheckingNow == 0)
                StartCoroutine(MainCheckingProcess());
        }

        /// <summary>
        /// Чистит мемо, что была взаимодействия
        /// </summary>
        public void ResetHot()
        {
            // Clears the hot state of all marks; called after every deletion and retype, and when
            // a checking process ends.
            markCollection.ResetHot();
        }

        /// <summary>
        /// Главный проверяющий процесс, именно в нем обрабатываются комбинации, если они есть
        /// </summary>
        private IEnumerator MainCheckingProcess()
        {
            // Counted before the first yield, which lets StartMoveChecking see this process at
            // once.
            numOfCheckingNow++;

            //То есть: если идет анимация, то ждем, пока она прекратится.
            while (isDeleting)
                yield return null;

            // RequestAutoPlayStep polls this flag, so bot steps asked for during the loop wait
            // until the whole process is done.
            checkIsRunning = true;
            // Forces the first pass; later passes happen only when deletion, platform moves,
            // extras or CheckEndOfGame set the flag again.
            needRechecking = true;

            // Each pass waits for motion to stop, refreshes the board, then either settles a
            // stable board or deletes combinations, and finally unfolds score and feeds visitors.
            while (needRechecking)
            {
                // Combinations are checked only once no mark is moving, so falling marks are never
                // counted at their old positions.
                yield return StartCoroutine(WaitForAllMarksStop());
                // A new container per pass, so the score of one deletion wave is unfolded and fed
                // only once.
                ScoreContainer scoreContainer = new ScoreContainer();

                SetAllNeighbors();

            #region Setting full material across all marks
                // Every mark is set to its full material before the board is checked.
                markCollection.SetFullMaterialToAllMarks();
            #endregion

            #region ice mechanic
                //Льдины могут разбиваться, если они мимикрируют под нормальные шарики и вступают в комбинацию
                if (containsIce)
                {
                    // Only levels with ice pay for the search for beaten breakable ice.
                    markCollection.FindBeatenAndBreakBreakable();
                }
            #endregion

            #region если есть комбинации, то мы не даем весям дополнительных фишек
                // In final mode each pass turns remaining steps into extras, except the first pass
                // after CheckEndOfGame already gave them; firstCheckingAfterFinish marks that
                // pass.
                if (isFinished && !firstCheckingAfterFinish)
                {
                    GiveExtraFromSteps();
                    // Lets the new extra marks show up before the board is checked again.
                    yield return WaitInstructions.WaitAfterExtraGive;
                }
            #endregion

            #region если нет комбинаций, то запрет допывать фишек обратно
                // No ready combination means the board is stable: it may still move platforms or
                // reshuffle, then it is unlocked and the end of game is checked.
                if (!CheckCombinations())
                {
                    // Platforms move at most once per checking process and only while steps
                    // remain; platformsWereMoved starts true, so the very first process after
                    // loading does not move them.
                    if (!platformsWereMoved && table.HasPlatforms() && !stepManager.StepsHasEnd())
                    {
                        yield return StartCoroutine(MovePlatformsCoroutine());

                        //данное значение присваем чтобы не допускать двойного движения платформ
                        //что может нарушить играбельность
                        platformsWereMoved = true;
                        needRechecking = true;
                        // Skips scoring and feeding for this pass; marks moved by the platforms
                        // are checked on the next pass.
                        continue;
                    }
                    else if (!isFinished && !combinationFinder.CheckPreCombinations(markCollection))
                    {
                        // With no possible move left and the level not finished, the board is
                        // reshuffled before it is unlocked.
                        yield return StartCoroutine(NoPrecombinationsCoroutine());
                    }
                    else
                    {
                        // Flying meals must finish before the board becomes playable.
                        while (bar.isAwaitingFlyingMeals)
                        {
                            yield return null;
                            //здесь даем доиграться летающей еде, какого-либо конкретного визитора
                            //перед тем как делать стол играбельным
                        }
                        // One more frame before the board is unlocked.
                        yield return null;
                    }

                    // Unlocked here, before CheckEndOfGame, which may lock it again on victory,
                    // defeat or entering final mode.
                    OnPlayable(); // делаем стол снова игрейбл

                    // Any bot step asked for here waits in RequestAutoPlayStep until
                    // checkIsRunning is cleared at the end of this process.
                    if (!isFinished)
                        TryToRequestAutoPlayStep();

                    // ComboCounter minus one is the number of deletion waves, so a counter of 4
                    // logs a combo of 3.
                    if (ComboCounter >= 4 && DebugControlled.settings.enableLogEvents)
                    FirebaseSystem.instance.LogEvent(AnalyticsEventType.LongCombo, new LongComboParameters(SerializeManager.levelIndex, ComboCounter - 1).ToArray());

                    // Multiplying and bomb madness both count down once per stable board, not once
                    // per deletion wave.
                    if (scoreMultiplyingIsEnabled)
                        scoreMultiplyingIsEnabled = scoreManager.DecrementStepCountForMultiply();

                    if (BombMadnessModeIsEnabled)
                        BombMadnessModeIsEnabled = combinationFinder.DecrementStepCountForBombMadnessMode();

                    //Сбрасываем переменные комбо на их изначальные значения
                    ComboCounter = 1;
                    // Combo state is reset together with ComboCounter on every stable board.
                    ComboExtraRequest = false;
                    // Cleared before CheckEndOfGame on purpose: that method sets it back to true
                    // when it gives extras or needs another pass.
                    needRechecking = false;

                    // Runs only on a stable board, so a win or defeat is never decided while
                    // combinations are still waiting.
                    CheckEndOfGame();
                }
            #endregion
                else
                {
                    //Проверка. Нужна просто для удаления комбинаций
                    if (!isDeleting) //смотрим, может быть удаление еще не запущено
                                     //чтобы случайно не запустить его дважды
                        needRechecking = true;
                    // If another deletion is already running, this call returns at once and the
                    // loop simply takes another pass.
                    yield return StartCoroutine(DeleteCombinations(scoreContainer));

                    // After the first final-mode deletion the flag is cleared, so later passes go
                    // back to converting remaining steps into extras.
                    if (isFinished)
                        firstCheckingAfterFinish = false;
                }

                //Разворачиваем контейнер очков - то есть обрабатываем их начисление в зависимости от увеличиваемости
                //Очки увеличиваются у склейки на допфишке, комбинации на допфишке + созданной допфишке, и на склейке
                scoreManager.UnfoldContainer(scoreContainer);

                // The super cat ability fills from the same container as the score.
                superCatAbilityManager.FillAbility(scoreContainer);

                //вызываем кормление только один раз
                bar.FeedVisitors(scoreContainer);
            }

            // OnStableState is not raised once the level has finished.
            if (!isFinished)
            {
                if (OnStableState != null)
                {
                    OnStableState();
                }
            }

            //при последней проверке заканчиваем со сбросом горячего
            ResetHot();

            // A deletion started from elsewhere must finish before this process reports itself as
            // done.
            while (isDeleting)
                yield return null;

            // Re-arms the single platform move for the next checking process.
            platformsWereMoved = false;

            // checkIsRunning and numOfCheckingNow are cleared last, once the board is fully
            // settled.
            checkIsRunning = false;
            numOfCheckingNow--;
        }


        /// <summary>
        /// ожидание пока все перестанет двигаться т.е. все шары не имеет анимации
        /// </summary>
        private IEnumerator WaitForAllMarksStop()
        {
            // Always waits at least one WaitForChecking interval, then keeps polling at that
            // interval while any mark is still moving.
            yield return WaitInstructions.WaitForChecking;

            //проверка,пока коллекция не перестанет быть активна.
            /*
             * Коллекция может перестать быть активна, если 
             * что-то с ней произошло и она остановилась по своим причинам или по причине,
             * вызванной пользователем(то есть через функции StopAnimation и т.д.) - в общем,
             * остановка по любым причинам
             */
            while (markCollection.hasMovingMarks())
                yield return WaitInstructions.WaitForChecking;

        }

        #region передвижение платформ на игровом поле
        /// <summary>
        /// Запускает короутину MovePlatformsCoroutine
        /// </summary>
        public void MovePlatforms()
        {
            // Public entry point: the board is locked during the move and unlocked afterwards,
            // unlike the call inside the checking loop, where the board is already locked.
            StartCoroutine(MovePlatformsCoroutine(true));
        }

        /// <summary>
        /// Starts true, so platforms first become movable only after the first checking process has
        /// ended and reset this field.
        /// </summary>
        bool platformsWereMoved = true; //по умолчанию true



        /// <summary>
        /// Метод использует другой метод для передвижения платформ
        /// </summary>
        /// <param name="setPlayingFieldPlayable">Сделать игровое поле играбельным или нет</param>
        private IEnumerator MovePlatformsCoroutine(bool setPlayingFieldPlayable=false)
        {
            // The sound plays unscaled, so it is not affected by the game's time scale.
            SoundSystem.instance.PlaySoundUnscaled(Sound.PlatformMove);

            if (setPlayingFieldPlayable)
                OffPlayable(); //запрет на двигание (пользовательское и автобот)
            // Physics is paused while the table moves marks on platforms, then resumed.
            StopPhysics();
            yield return StartCoroutine(table.MoveMarksOnPlatform());
            EnablePhysics();
            if (setPlayingFieldPlayable)
                OnPlayable();
        }
        #endregion

        /// <summary>
        /// Logs the missing-moves event, reshuffles the board, then waits for flying meals the same
        /// way the stable branch does.
        /// </summary>
        private IEnumerator NoPrecombinationsCoroutine()
        {
            if (DebugControlled.settings.enableLogEvents)
                FirebaseSystem.instance.LogEvent(AnalyticsEventType.NoPrecombinations, new OpenParameter(AnalyticsParameters.ParameterLevel, SerializeManager.levelIndex));

            yield return StartCoroutine(FridgeRetypingCoroutine());

            while (bar.isAwaitingFlyingMeals)
                yield return null; //здесь даем доиграться летающей еде, какого-либо конкретного визитора
                                   //перед тем как делать стол играбельным;
            yield return null;
        } 

        /// <summary>
        /// Plays the shuffle sound and fridge effect, waits the effect's delay, then retypes marks
        /// while keeping their submarks; public so it can also be started from outside the checking
        /// loop.
        /// </summary>
        public IEnumerator FridgeRetypingCoroutine()
        {
            SoundSystem.instance.PlaySoundUnscaled(Sound.TableShuffle);
            combinationFinder.effectManager.PlayFridgeEffect();
            yield return WaitInstructions.WaitFridgeEffectToRetypeTime;
            RetypeAllMarks(true, false);
        }

        /// <summary>
        /// Запрашивает шаг авто бота, если поле играбельно
        /// </summary>
        public void TryToRequestAutoPlayStep()
        {
            // Nothing is requested, and no temporary bot step is used up, while the board is
            // locked.
            if (!swipeControl.isPlayable) return; //очевидно, если поле не играбельно, то вернуть

            // Example: EnableBotFor(3) on a playable board uses one step at once, leaving 2, then
            // one per later stable board; the third request sets the count to 0 and turns the mode
            // off.
            if (temporaryBotMode && stepCountForTemporaryBotMode > 0)
            {
                stepCountForTemporaryBotMode--;
                if (stepCountForTemporaryBotMode == 0)
                    temporaryBotMode = false;

                StartCoroutine(RequestAutoPlayStep());
            }
            else if (DebugControlled.settings.autoPlayMode)
            {
                // The debug autoplay setting requests a step on every stable board and has no step
                // limit.
                StartCoroutine(RequestAutoPlayStep());
            }
        }

        /// <summary>
        /// Ждет окончания проверки и запускает шаг авто бота
        /// </summary>
        private IEnumerator RequestAutoPlayStep()
        {
            // Waits for the current checking process to finish, so the bot never plays on a board
            // that is still settling.
            while(checkIsRunning)
                yield return null;

            yield return StartCoroutine(AutoPlayStep());
        }

        /// <summary>
        /// Все ли фишки находятся на клетках поля
        /// </summary>
        private bool AllCellsHasMarks()
        {
            // Returns false as soon as one mark's position has no collider on the cell layer; an
            // empty collection returns true.
            Combination allMarks = markCollection.AllMarks();
            foreach (SimpleMark mark in allMarks)
                if (Physics2D.OverlapPoint(mark.thisTransform.position, LayerMasks.cellLayer) == null) return false;
            return true;
        }

        private IEnumerator AutoPlayStep()
        {
            // The wait happens only when the bot has a positive latency.
            if (autoPlayer.latencyBetweenSteps > 0f)
                yield return WaitInstructions.WaitLatencyBetweenSteps;
            // The bot's step is started, not awaited, so this coroutine ends while the step may
            // still be running.
            StartCoroutine(autoPlayer.PlayStep());
        }

        private void GiveExtraFromSteps()
        {
            // With no steps or seconds left, nothing is given and wasGivenExtraForSteps stays as
            // it was.
            if (!StepManager.HasStepsOrSeconds())
                return;

            wasGivenExtraForSteps = true;

            int currentStepsPerFishExtra;
            if (isTimeMode)
                currentStepsPerFishExtra = DataManager.instance.commonSettings.secondsPerExtraInFinalMode;
            else
                currentStepsPerFishExtra = DataManager.instance.commonSettings.stepsPerExtraInFinalMode;

            int maxExtraPerGiving = DataManager.instance.commonSettings.maxExtraPerGivingInFinalMode;
            // Integer division, then clamped. Example: 7 steps, 2 per extra, at most 3 per giving:
            // 7/2 = 3, so three exploders, 6 steps spent and 1 left; 1 is under 2, so it is
            // dropped below. With 10 steps, 10/2 = 5 is clamped to 3 and 4 steps remain for the
            // next pass.
            int numExtraToGive = Mathf.Clamp((StepManager.numStepsOrSeconds/currentStepsPerFishExtra), 0, maxExtraPerGiving);

            // Final-mode extras are only vertical or horizontal exploders.
            markCollection.MakeRandomExtra(numExtraToGive, new ExtraMarkType[] { ExtraMarkType.VerticalExploder, ExtraMarkType.HorizontalExploder });
            // Steps are spent at the same rate at which they were turned into extras.
            StepManager.Decrement(numExtraToGive * currentStepsPerFishExtra);
            if (StepManager.numStepsOrSeconds < currentStepsPerFishExtra)
                StepManager.Decrement(StepManager.numStepsOrSeconds); //вычитаем остаток

            // Makes the checking loop take another pass so the new extras go through it.
            needRechecking = true;
        }

        /// <summary>
        /// Метод проверки, является ли данный уровень играбельным
        /// </summary>
        public void StartCheckingIfIsPlayable(object sender)
        {
            // Its signature matches LevelInitialized; it locks the board and starts a check only
            // when the board is playable at that moment.
            if (swipeControl.isPlayable)
            {
                OffPlayable();
                StartMoveChecking();
            }
        }

        /// <summary>
        /// Проверяет, является ли текущая игра заключенной
        /// В соответствии с этим условие, разные условия для проигрыша/выигрыша
        /// </summary>
        private void CheckEndOfGame()
        {
            // Before the end, completed orders switch to final mode and spent steps lead to
            // defeat; once the level has finished, only the final victory test in the last branch
            // is run.
            if (!isFinished)
            {
                //Условие завершения игры: выполнены задания для этого уровня
                //и нет больше комбинаций на уровне, т.е. поле стабильно
                if (bar.isCompleted)
                {
                    // Snapshot taken before any final-mode extra adds score or uses steps.
                    scoreBeforeFinalMode = scoreManager.GetScoreCount();
                    stepsOrSecondsBeforeFinalMode = StepManager.numStepsOrSeconds;

                    OffPlayable();
                    // The finder is switched to final mode and the timer is stopped the moment the
                    // orders are complete.
                    combinationFinder.FinalMode = true;
                    isFinished = true; // игра конечно завершилась
                    StepManager.StopTimerIfTimeMode();

                    // With steps left, they are turned into extras and the first pass after that
                    // skips giving more.
                    if (!stepManager.StepsHasEnd()) //если это не последний шаг, то добавляем как можно больше доп.фишек
                    {
                        //даем еще возможность поиграть дальше, если нет комбинаций, то проверка на конец игры -
                        //что ее нет - победа.
                        GiveExtraFromSteps();
                        firstCheckingAfterFinish = true;
                    }
                    else if (!CheckCombinations()) //то есть если это последний шаг и нет комбинаций - победа - открываем вик.-панель
                    {
                        // Completing the orders on the very last step with a quiet board wins at
                        // once.
                        GiveLastStepVictoryAchievement();
                        OpenVictoryPanel();
                    }
                    else
                        needRechecking = true;
                }
                else if (stepManager.StepsHasEnd())
                {
                    // Steps ran out with orders still open: the defeat panel opens and the level
                    // is marked finished; the attempt number sent is continuationCounter plus one.
                    if (DebugControlled.settings.enableAppMetricaEvents)
                        AppMetricaAnalyticsSystem.instance.SendStepsEndAppMetricaEvent(continuationCounter + 1);

                    OpenDefeatPanel();
                    StepManager.StopTimerIfTimeMode();
                    isFinished = true;
                }
            }
            else if (stepManager.StepsHasEnd() && bar.isCompleted && !CheckCombinations())
            {
                // Final-mode victory: every step has been converted and spent, the orders are
                // complete and no combination is left.
                GiveLastStepVictoryAchievement();
                OpenVictoryPanel();
            }
        }

        private void GiveLastStepVictoryAchievement()
        {
            // Granted only for a win without continuing and without any steps turned into extras.
            if (!wasContinued && !wasGivenExtraForSteps)
                AchievementsSystem.instance.OpenAchievement(AchievementType.LastStepVictory);
        }

        public void OpenVictoryPanel()
        {
            // Plays the victory sound, shows the panel with score and star costs, runs Victory,
            // then locks the board.
            SoundSystem.instance.PlaySoundUnscaled(Sound.Victory);

            int score = scoreManager.GetScoreCount();

            vicPanel.gameObject.SetActive(true);

            // Testing data goes out only for uncontinued wins when the debug setting is on and the
            // cheatsWereUsed PlayerPref is 0 or missing.
            if (!wasContinued && DebugControlled.settings.autoSendTestingDatas && (PlayerPrefs.GetInt("cheatsWereUsed", 0) == 0))
            {
                TestingData testingData = new TestingData();
                testingData.scoreBeforeFinalMode = scoreBeforeFinalMode;
                testingData.stepsOrSecondsBeforeFinalMode = stepsOrSecondsBeforeFinalMode;
                testingData.minimalSeconds = StepManager.GetMinimalSecondsCount();

                FirebaseSystem.instance.SendTestingData(SerializeManager.levelIndex, currentSettings.version, testingData);
            }

            // The panel gets the final score and the star cost thresholds.
            vicPanel.Initialize(score,starsCost);

            Victory();

            OffPlayable(); // останавливаем дальнейшее игровое поведение
        }

        // Метод осуществляющий возможную победу
        public void Victory()
        {
            // Elapsed seconds since Initialize, stored for the next session to read.
            PlayedTime = Time.time - startPlayTime;
            PlayerPrefs.SetFloat("LastPlayedLevelTime", PlayedTime);

            int score = scoreManager.GetScoreCount(); //получаем очки
                                                         //-----------Здесь просчитываются звезды и т.п. 
            int stars = GetStarsCount(score);

            // определяем, проходится ли уровень впервые
            bool isNewLevel = !SerializeManager.ContainsHistoryForCurrentLevel(false);

            #region Здесь регистрируется общее количество побед и сбрасывается количество побед внутри сессии 
            // Both victory counters go up only when ContainsHistoryForCurrentLevel(true) reports
            // no history for the current level.
            if (!SerializeManager.ContainsHistoryForCurrentLevel(true))
            {
                if(SerializeManager.CheckForEndBonusCity())
                {
                    PlayerPrefs.SetInt("BonusCityIsFinished", 1); //если город полностью закончен,
                                                                  //сворачиваем его
                }

                PlayerPrefs.SetInt("DailyLevelVictoryCount",PlayerPrefs.GetInt("DailyLevelVictoryCount",0) + 1);
                PlayerPrefs.SetInt("LevelVictoryCount",PlayerPrefs.GetInt("LevelVictoryCount",0) + 1);
            }

            // Example: with EachLevelCount set to 5, the fifth counted victory resets the counter
            // to 0 and starts an auto sync.
            if (PlayerPrefs.GetInt("LevelVictoryCount", 0) >= AutoSynchronization.instance.AutoSyncSettings.EachLevelCount)
                {
                    PlayerPrefs.SetInt("LevelVictoryCount", 0);
                    StartCoroutine(AutoSynchronization.instance.AutoSync());
                }

                #endregion
#region Отправка событий на сервер для аналитики
        if (DebugControlled.settings.enableD2DEvents)
          {
            // The DevToDev level-up event uses the same history check as the counters above.
            if (!SerializeManager.ContainsHistoryForCurrentLevel(true))
            {
              Dictionary<string, int> levelUpData = new Dictionary<string, int>();
              levelUpData.Add("Goldfish", CoinsManager.CoinsCount);
              levelUpData.Add("PawBonus", BonusManager.GetBonusCount(BonusType.Paw));
              levelUpData.Add("BombBonus", BonusManager.GetBonusCount(BonusType.Bomb));
              levelUpData.Add("RenriLiaBonus", BonusManager.GetBonusCount(BonusType.RenriLia));

              DevToDev.Analytics.LevelUp(SerializeManager.levelIndex, levelUpData);
            }

            DevToDev.LocationEventParams finishLevelParams = new DevToDev.LocationEventParams();
            finishLevelParams.SetSuccessfulCompletion(true);
            Dictionary<string, int> spentData = new Dictionary<string, int>();
            spentData["Turns"] = StepManager.SpentSteps;
            // Indices 0, 1 and 2 of useBonusCountOnCurrentLevel are reported as Bomb, RenriLia and
            // Paw.
            spentData["Bomb"] = BonusManager.useBonusCountOnCurrentLevel[0];
            spentData["RenriLia"] = BonusManager.useBonusCountOnCurrentLevel[1];
            spentData["Paw"] = BonusManager.useBonusCountOnCurrentLevel[2];
            spentData["Extra Turns Buys"] = continuationCounter;

            finishLevelParams.SetSpent(spentData);

            Dictionary<string, int> earnedData = new Dictionary<string, int>();
            earnedData["Stars"] = stars;
            earnedData["Score"] = score;

            finishLevelParams.SetEarned(earnedData);

            // Same name as the progression started in Initialize, which lets DevToDev match start
            // and end.
            var levelName = string.Format("Level_{0}", SerializeManager.levelIndex.ToString());
            DevToDev.Analytics.EndProgressionEvent(levelName, finishLevelParams);
          }
            if (DebugControlled.settings.enableLogEvents)
            {
                UnityEngine.Analytics.Analytics.CustomEvent("level_complete", new Dictionary<string, object>
                {
                    {"level_index", SerializeManager.levelIndex}
                });

                // isNewLevel was computed before the history is saved at the end of this method,
                // so it still describes the state before this win.
                FirebaseSystem.instance.LogEvent(AnalyticsEventType.LevelVictory,
                    new LevelCompletingInfoParameter(SerializeManager.levelIndex, score, stars,
                        BonusManager.useBonusCountOnCurrentLevel.Sum(),
                        SuperCatSystem.instance.CurrentCatType,
                        isNewLevel,
                        CoinsManager.CoinsCount).ToArray());
            }

            if (DebugControlled.settings.enableAppMetricaEvents)
            {
                AppMetricaAnalyticsSystem.instance.SendVictoryAppMetricaEvent(stars, continuationCounter, score, stepsOrSecondsBeforeFinalMode);
                AppMetricaAnalyticsSystem.instance.SendCountOfDefeatsBeforeVictoryEvent(SerializeManager.levelIndex);
                AppMetricaAnalyticsSystem.instance.SendUserInsistencyEvent();
            }
#endregion

            // Stars are registered for daily tasks, and a first attempt is registered only on a
            // new level.
            DailyTasksManager.instance.RegisterStars(SerializeManager.levelIndex, stars);
            if (isNewLevel)
                DailyTasksManager.instance.RegisterFirstAttempt();

            // The gold fish reward is paid only when this win reaches three stars and the stored
            // history had fewer; the check runs before the new history is saved.
            if (stars == 3 && SerializeManager.GetStarsCountFromHistory() < 3)
                CoinsManager.Add(DataManager.instance.commonSettings.GoldFishPresentOnAllStars, false);

            // Next levels are unlocked before the history of this win is saved, which is the last
            // step of Victory.
            SerializeManager.UnlockNextLevels();
            SerializeManager.AddAndSaveNewLevelHistory(new LevelHistory { index = SerializeManager.levelIndex, score = score, stars = stars });
        }

        public void OpenDefeatPanel()
        {
            // Saddens visitors, plays the defeat sound, shows the extra steps offer and locks the
            // board; isFinished is set by CheckEndOfGame, not here.
            bar.SadAllVisitors();
            SoundSystem.instance.PlaySoundUnscaled(Sound.Defeat);
            buyExtraStepsPanel.Initialize();
            OffPlayable();
        }

        /// <summary>
        /// Метод, осуществляющий проигрыш уровня
        /// </summary>
        public void Defeat(bool autoLoadMap = true)
        {
          // Same PlayedTime bookkeeping as Victory.
          PlayedTime = Time.time - startPlayTime;
          PlayerPrefs.SetFloat("LastPlayedLevelTime", PlayedTime);

            int score = scoreManager.GetScoreCount(); //получаем очки
                                                         //-----------Здесь просчитываются звезды и т.п. 
            int stars = GetStarsCount(score);

            // Order fill and food left are read before any reporting and are sent in both the
            // Firebase and the AppMetrica events.
            float lastOrderFillPercent = bar.CalculateOrderCompletionValue();
            var foodLeftCount = bar.GetOrderFoodLeftCount();

#region Отправка событий на сервер для аналитики
      if (DebugControlled.settings.enableD2DEvents)
      {

        DevToDev.LocationEventParams finishLevelParams = new DevToDev.LocationEventParams();
        finishLevelParams.SetSuccessfulCompletion(false);
        Dictionary<string, int> spentData = new Dictionary<string, int>();
        spentData["Turns"] = StepManager.SpentSteps;
        spentData["Bomb"] = BonusManager.useBonusCountOnCurrentLevel[0];
        spentData["RenriLia"] = BonusManager.useBonusCountOnCurrentLevel[1];
        spentData["Paw"] = BonusManager.useBonusCountOnCurrentLevel[2];
        spentData["Extra Turns Buys"] = continuationCounter;

        finishLevelParams.SetSpent(spentData);

        Dictionary<string, int> earnedData = new Dictionary<string, int>();
        earnedData["Stars"] = stars;
        earnedData["Score"] = score;

        finishLevelParams.SetEarned(earnedData);

        var levelName = string.Format("Level_{0}", SerializeManager.levelIndex.ToString());
        DevToDev.Analytics.EndProgressionEvent(levelName, finishLevelParams);
      }

            if (DebugControlled.settings.enableLogEvents)
            {
                FirebaseSystem.instance.LogEvent(AnalyticsEventType.LevelDefeat,
                    new LevelCompletingInfoParameter(SerializeManager.levelIndex, score, stars,
                        BonusManager.useBonusCountOnCurrentLevel.Sum(),
                        SuperCatSystem.instance.CurrentCatType,
                        !SerializeManager.ContainsHistoryForCurrentLevel(false),
                        CoinsManager.CoinsCount).ToArray());

                #region AlmostDone analytics

                // An AlmostDone event is logged when the order fill reaches the configured value,
                // and another when the food left is at or under the configured count; both can
                // fire on the same defeat.
                if (lastOrderFillPercent >= DataManager.instance.commonSettings.almostDoneCompletitionValue)
                {
                    FirebaseSystem.instance.LogEvent(AnalyticsEventType.AlmostDoneDefeatType1, new LevelIndexParameter(SerializeManager.levelIndex).AsParameter());
                }

                if (foodLeftCount <= DataManager.instance.commonSettings.almostDoneFoodLeftCount)
                {
                    FirebaseSystem.instance.LogEvent(AnalyticsEventType.AlmostDoneDefeatType2, new LevelIndexParameter(SerializeManager.levelIndex).AsParameter());
                }

                #endregion
            }
            #region Здесь событие обновления истории
                // Defeat history is always saved with score 0 and stars 0, whatever the score
                // reached.
                SerializeManager.AddAndSaveNewLevelHistory(new LevelHistory { index = SerializeManager.levelIndex, score = 0, stars = 0 });
            #endregion
            if (DebugControlled.settings.enableAppMetricaEvents)
                AppMetricaAnalyticsSystem.instance.SendDefeatAppMetricaEvent(stars, continuationCounter, score, StepManager.numStepsOrSeconds,
                    lastOrderFillPercent, foodLeftCount);
#endregion
            // Restart passes false here so that it can load LevelLoading itself instead of
            // MapLoading.
            if (autoLoadMap)
                SceneManager.LoadScene("MapLoading");
        }

        /// <summary>
        /// Reopens a level after the defeat panel: it clears the finished state, leaves final mode,
        /// cheers visitors, unlocks the board and counts the continuation both in PlayerPrefs and
        /// in this level.
        /// </summary>
        public void ContinueGame()
        {
            if (DebugControlled.settings.enableLogEvents)
            {
                FirebaseSystem.instance.LogEvent(AnalyticsEventType.ContinueLevelAfterDefeat, new LevelIndexParameter(SerializeManager.levelIndex).AsParameter());
            }

            // Listeners are told the board is stable again, as at the end of a checking process.
            if (OnStableState != null)
            OnStableState();

            // The step manager's TimerIsUp flag is cleared before play resumes.
            StepManager.TimerIsUp = false;

            isFinished = false; // сбрасываем условия для последующей проверки верного результата игры
            wasContinued = true;
            combinationFinder.FinalMode = false;

            bar.JoyAllVisitorsWithCrowdedPlates();

            OnPlayable();

            PlayerPrefs.SetInt("ContinuationsCounter", PlayerPrefs.GetInt("ContinuationsCounter", 0) + 1);

            continuationCounter++;
        }

        private void OnApplicationQuit()
        {
            // Quitting after steps were spent costs a life.
            if (!StepManager.StepsNotSpent())
                LifeController.Decrement(true);
        }

        private void OnApplicationPause(bool pause)
		{
            // Pausing after steps were spent takes a life with Decrement(false), and resuming
            // gives one back with Increment.
            if (pause && !StepManager.StepsNotSpent())
            {
                LifeController.Decrement(false);                
            }
                
            if (!pause)
            {
                if (!StepManager.StepsNotSpent())
                {
                    LifeController.Increment();
                }
                // On resume, an unfinished level opens the pause menu if the debug setting asks
                // for it.
                if (!isFinished && DebugControlled.settings.pauseOnUnfocus)
                    pauseMenu.PauseGame();
            }
        }

        /// <summary>
        /// метод просчитывает звезды из очков
        /// </summary>
        /// <param name="totalScore">Количество очков для подсчета</param>
        private int GetStarsCount(int totalScore)
        {
            // Checks the highest threshold first and needs at least three entries in starsCost.
            // Example: costs {1000, 2000, 3000} and a score of 2500 give 2 stars; a score of 900
            // gives 0.
            if (totalScore >= starsCost[2])
                return 3;
            if (totalScore >= starsCost[1])
                return 2;
            if (totalScore >= starsCost[0])
                return 1;

            return 0;
        }

        void OnDestroy()
        {
            // Static state is cleared so the next scene does not see this destroyed level or its
            // event subscribers.
            level = null;
            OnLevelInitialized = null;
            OnStableState = null;
        }

        public void UseRandomBonusOnRandomMark(AnimationCurve probabilityCurve)
        {
            // The curve is sampled at a uniform random point in [0, 1] and rounded to the nearest
            // integer, which is cast to BonusType; a curve value of 1.6, for example, becomes 2.
            BonusType randomBonusTypeFromProbabilityCurve = (BonusType)Mathf.RoundToInt(probabilityCurve.Evaluate(UnityEngine.Random.Range(0f, 1f)));

            // All and None are not bonuses that can be applied, so this curve setting is rejected
            // with an exception.
            if (randomBonusTypeFromProbabilityCurve == BonusType.All ||
                randomBonusTypeFromProbabilityCurve == BonusType.None)
            {
                throw new Exception("Неверная настройка кривой вероятности распределения типов бонусов для способности кота-помощника Эммы!");
            }

            Func<SimpleMark, bool> bonusPredicate = null;
            switch (randomBonusTypeFromProbabilityCurve)
            {
                case BonusType.Bomb:
                    bonusPredicate = simpleMark => simpleMark.isApplyForBombBonus;
                    break;
                case BonusType.RenriLia:
                    bonusPredicate = simpleMark => simpleMark.isApplyForRenriLiaBonus;
                    break;
                case BonusType.Paw:
                    bonusPredicate = simpleMark => simpleMark.isApplyForPawBonus;
                    break;
            }

            SimpleMark randomMark;
            // Random marks are drawn until one accepts the chosen bonus.
            do
            {
                randomMark = markCollection.GetRandomMark();
            } while (!bonusPredicate(randomMark));

            // The chosen bonus is applied to that mark through SwipeControl.
            swipeControl.UseCustomBonus(randomBonusTypeFromProbabilityCurve, randomMark);
        }

        public void EnableBotFor(int stepCount)
        {
            // Sets the bot step budget and tries a first step at once; that step is used only if
            // the board is playable now.
            temporaryBotMode = true;
            stepCountForTemporaryBotMode = stepCount;

            TryToRequestAutoPlayStep(); //переиницализация бота
        }

        public void EnableMultiplyingScoreFor(float multiplier, int stepCount)
        {
            // The score manager counts the steps itself; this flag only tells the checking loop to
            // keep asking it.
            scoreMultiplyingIsEnabled = true;
            scoreManager.EnableMultiplyingScoreFor(multiplier, stepCount);
        }

        public void EnableBombMadnessFor(int stepCount)
        {
            // Turns on bomb madness in the finder, passes ExtraMarkType.Bomb to SetAllExtraMarks,
            // and starts a check so the changed board is processed.
            BombMadnessModeIsEnabled = true;
            combinationFinder.EnableBombMadnessMode(stepCount);
            markCollection.SetAllExtraMarks(ExtraMarkType.Bomb);
            StartMoveChecking();
        }

        public void EnableMarkChooseMode(int markCount, bool onlyAdjacentByRow = false, bool chooseWholeRow = false, Predicate<SimpleMark> markPredicate = null)
        {
            // Pass-through to SwipeControl; markPredicate may be null.
            swipeControl.EnableMarkChooseMode(markCount, onlyAdjacentByRow, chooseWholeRow, markPredicate);
        }

        /// <summary>
        /// Pass-through to SwipeControl that turns mark choose mode off.
        /// </summary>
        public void DisableMarkChooseMode()
        {
            swipeControl.DisableMarkChooseMode();
        }

        /// <summary>
        /// Swaps the given mark's whole row in the given direction; the board is locked and physics
        /// paused during the swap, and successContainer is passed to SwipeControl.
        /// </summary>
        public IEnumerator SwitchRows(SimpleMark markFromFirstRow, Direction direction, Container<bool> successContainer)
        {
            OffPlayable(); //временно деактивируем стол
            StopPhysics();

            yield return StartCoroutine(swipeControl.SwitchRows(markFromFirstRow.GetAllMarksFromRow(), direction, successContainer));
            EnablePhysics();
            OnPlayable(); //активируем стол снова
            // The board is checked after the swap so any new combinations get processed.
            StartMoveChecking();
        }

        /// <summary>
        /// Same sequence as SwitchRows, for two single marks.
        /// </summary>
        public IEnumerator SwitchMarks(SimpleMark markOne, SimpleMark markTwo, Container<bool> successContainer)
        {
            OffPlayable(); //временно деактивируем стол
            StopPhysics();

            yield return StartCoroutine(swipeControl.SwitchMarks(markOne, markTwo, successContainer));
            EnablePhysics();
            OnPlayable(); //активируем стол снова
            StartMoveChecking();
        }

        /// <summary>
        /// Метод определяющий множительный коэффициент комбинации.
        /// </summary>
        public static float GetComboMultiplier()
        {
            // Example: with comboScoreMultiplier 0.5 and ComboCounter 3 the result is 1 + 0.5 * 2
            // = 2.0; on a stable board, where the counter is 1, it is always 1.
            return 1f + DataManager.instance.commonSettings.comboScoreMultiplier * (ComboCounter - 1);
        }
    }
}
