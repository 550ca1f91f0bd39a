/*
 * Runs the cat bar for one level. Initialize creates one visitor per order, seats the first few at
 * table positions, and keeps the rest inactive as a queue. Each time a seated visitor leaves,
 * OnVisitorLeft seats the next queued one in the same spot with the same plate, and the bar
 * becomes completed once the queue is empty and no one is left at a table. CreateFlyingMeals sends
 * pooled flying food from a matched combination to seated visitors who still need it, then ages
 * everyone's wait counters. FeedVisitors applies the actual food amounts to those visitors.
 * visitorsOnTable is shared by all of these methods and is the only set they act on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RenriLia.Data;
using RenriLia.Game.Combinations;
using RenriLia.Game.LevelGeneration;
using RenriLia.Game.Marks;
using RenriLia.Graphics;
using RenriLia.ScoreSystem;
using RenriLia.Services;
using RenriLia.Sounds;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace RenriLia.Game.Cats
{
    /// <summary>
    /// Initialization parameters.
    /// </summary>
    public struct BarInitData
    { 
        public GameObject visitorPrefab;
        public GameObject bossPrefab;
        public GameObject birthdayPrefab;
        public int visitorsOnTableCount;
        /// <summary>
        /// Order i belongs to visitor i. This index alignment is used both when seating at start
        /// and when seating from the queue later.
        /// </summary>
        public Order[] orders;
        /// <summary>
        /// Initialize indexes this by seat number. When only one visitor is seated, it also reads
        /// index 1 as the centre position, so at least two entries are needed then.
        /// </summary>
        public Transform[] visitorsPositions;
        public Level level;
        public Slider bossProgressBar;
        public Interface.BossBubble bossBubble;
        public ObjectsPool flyingMealPool;
        /// <summary>
        /// Plate i goes to seated visitor i. A queued visitor later reuses the plate of whoever
        /// left.
        /// </summary>
        public Plate[] plates;
        public Text bossProgressBarText;

        /// <summary>
        /// Create new instance of <see cref="BarInitData"/>.
        /// </summary>
        /// <param name="visitorPrefab">Визитер.</param>
        /// <param name="bossPrefab">Босс прейфаб.</param>
        /// <param name="birthdayPrefab">День рождения кота.</param>
        /// <param name="visitorsOnTableCount">Количество визитеров на столах.</param>
        /// <param name="orders">Заказы.</param>
        /// <param name="visitorsPositions">Позиция визитеров.</param>
        /// <param name="level">уровень.</param>
        /// <param name="bossProgressBar">слайдер босса.</param>
        /// <param name="bossBubble">Облачко над облаком (его имя).</param>
        /// <param name="flyingMealPool">Пулл летающей еды.</param>
        /// <param name="plates">Тарелки, которые должны будут создаться при появлении визитера.</param>
        /// <param name="bossProgressBarText">Текст на слайдере босса.</param>
        public BarInitData(GameObject visitorPrefab, GameObject bossPrefab, GameObject birthdayPrefab, int visitorsOnTableCount, Order[] orders, Transform[] visitorsPositions, Level level, Slider bossProgressBar, Interface.BossBubble bossBubble, ObjectsPool flyingMealPool, Plate[] plates, Text bossProgressBarText)
        {
            this.visitorPrefab = visitorPrefab;
            this.bossPrefab = bossPrefab;
            this.birthdayPrefab = birthdayPrefab;
            this.visitorsOnTableCount = visitorsOnTableCount;
            this.orders = orders;
            this.visitorsPositions = visitorsPositions;
            this.level = level;
            this.bossProgressBar = bossProgressBar;
            this.bossProgressBarText = bossProgressBarText;
            this.bossBubble = bossBubble;
            this.flyingMealPool = flyingMealPool;
            this.plates = plates;
        }
    }

    public class Bar : MonoBehaviour
    {

        #region private fields
        
        /// <summary>
        /// Every visitor created for the level, in order index order, both seated and queued.
        /// </summary>
        private List<Visitor> visitors;
        /// <summary>
        /// The visitors currently seated. All feeding, animation and flying-meal logic works only
        /// on this list.
        /// </summary>
        private List<Visitor> visitorsOnTable;
        
        /// <summary>
        /// Index in visitors of the next queued visitor to seat. It equals visitors.Count once the
        /// queue is exhausted.
        /// </summary>
        private int lastVisitorIndex;
        /// <summary>
        /// How many visitors are still waiting outside, as reported to the score manager.
        /// </summary>
        private int visitorsOutOfTableCount;

        private Order[] orders;
        private Level level;
        
        private Slider bossProgressBar;
        private Text bossProgressBarText;
        private ObjectsPool flyingMealPool;
        private int stepsWithoutFoodToSadCat;
        private int countPerFodder;
        /// <summary>
        /// Sum of startFirstCount over all orders, used as the denominator in
        /// CalculateOrderCompletionValue.
        /// </summary>
        private int FoodOrderCountOnStart;
        #endregion

        #region public properties

        public bool isCompleted { get; private set; }

        /// <summary>
        /// True while any seated visitor is still waiting for a flying meal to land.
        /// </summary>
        public bool isAwaitingFlyingMeals
        {
            get
            {
                for (int i = 0; i < visitorsOnTable.Count; i++)
                {
                    if (visitorsOnTable[i].isAwaiting)
                    {
                        return true;
                    }
                }

                return false;
            }
            
        }

        #endregion
        
        #region public methods

        /// <summary>
        /// Инициализация инварианта.
        /// </summary>
        public void Initialize(BarInitData initData)
        {
            // Read here because CreateFlyingMeals uses it to limit how many passes a package mark
            // gets.
            countPerFodder = DataManager.instance.commonSettings.countPerFodder;

            // This is a static shared by all visitors, so it is reset at the start of every level.
            Visitor.lastOutOfTableOrderIndex = -1;

            orders = initData.orders;
            
            this.level = initData.level;
            
            this.bossProgressBar = initData.bossProgressBar;
            this.bossProgressBarText = initData.bossProgressBarText;
            
            this.flyingMealPool = initData.flyingMealPool;
            
            visitors = new List<Visitor>();
            visitorsOnTable = new List<Visitor>();

            // Adds up the first-type counts of every order, including queued ones. For example,
            // orders of 5, 3 and 4 give 12.
            foreach (var order in orders)
            {
                FoodOrderCountOnStart += order.startFirstCount;
            }
            
            //создание всех визитеров
            for (var i = 0; i < orders.Length; i++)
            {

                GameObject visitorObject;
                
                if (orders[0].isBoss)
                {
                    visitorObject = Instantiate(initData.bossPrefab, Vector3.zero, Quaternion.identity);
                    visitors.Add(visitorObject.GetComponent<Visitor>());
                }
                else if (orders[0].isCakeOrder)
                {
                    visitorObject = Instantiate(initData.birthdayPrefab, Vector3.zero, Quaternion.identity);
                    visitors.Add(visitorObject.GetComponent<BirthdayVisitor>());
                }
                else
                {
                    visitorObject = Instantiate(initData.visitorPrefab, Vector3.zero, Quaternion.identity);
                    visitors.Add(visitorObject.GetComponent<Visitor>());
                }
            }
            
            Predicate<Order> isBossOrder = order => order.isBoss || order.isHoneyCat;

            // The first visitorsOnTableCount visitors take seat i's parent, position and plate.
            // Later ones are deactivated, and lastVisitorIndex ends pointing at the first of them.
            // Every visitor, seated or queued, subscribes to OnVisitorLeft so the handler works
            // for visitors seated later too.
            for (int i = 0; i < visitors.Count; i++)
            {
                if (i < initData.visitorsOnTableCount)
                {
                    visitors[i].gameObject.transform.SetParent(initData.visitorsPositions[i].parent);
                    visitors[i].gameObject.transform.position = initData.visitorsPositions[i].position;
                    visitors[i].Inititalize(orders[i], initData.plates[i]);
                    visitorsOnTable.Add(visitors[i]);
                    
                    lastVisitorIndex++;
                }
                else
                {
                    visitors[i].gameObject.SetActive(false);
                }
                
                visitors[i].OnVisitorLeft += OnVisitorLeft;
            }

            // For example, 7 orders with 3 seats leave 4 queued.
            visitorsOutOfTableCount = visitors.Count - visitorsOnTable.Count;
            level.scoreManager.UpdateVisitors(visitorsOutOfTableCount);

            //задачи боссов по центру и еда на тарелках
            if (visitorsOnTable.Count == 1)
            {
                //дезактивируем выступающие столики
                GameObject.Find("VisitorsTable").gameObject.SetActive(false);
                
                // Boss and honey-cat orders both count as boss orders here. They get the progress
                // bar and the name bubble, which UpdateBossProgressBar relies on because it
                // requires exactly one seated visitor.
                if (isBossOrder(visitorsOnTable[0].order))
                {
                    bossProgressBar.gameObject.SetActive(true);
                    UpdateBossProgressBar();
                    initData.bossBubble.Activate(visitorsOnTable[0].order);
                }
                
                //Здесь перемещение и корректировка положения основных действующих лиц уровня в случае босса или празднования дня рождения
                visitorsOnTable[0].thisTransform.position = initData.visitorsPositions[1].position;
                // Placed after the visitor is moved to the centre position, presumably so the
                // counter text follows the new spot.
                visitorsOnTable[0].PlaceOrderCounterText();
                Transform aimTransform = visitorsOnTable[0].plate.transform;
                // Moves the plate to x = 0 while keeping its height and depth.
                aimTransform.position = new Vector3(0, aimTransform.position.y, aimTransform.position.z);
            }
            
            stepsWithoutFoodToSadCat = DataManager.instance.commonSettings.stepsWithoutFoodToSadCat;
        }

        /// <summary>
        /// Покормить кота.
        /// </summary>
        /// <param name="meal">Еда.</param>
        public void FeedVisitors(params OrderPair[] meal)
        {
            // Counts every match between a meal pair and a seated visitor who needs that type. The
            // third match fires the achievement unless that visitor's order is a boss order.
            int counter = 0;
            int feedShowContributionCount = 0;
            Predicate<Order> isBossOrder = order => order.isBoss || order.isHoneyCat;
            for (int i = 0; i < meal.Length; i++)
            {
                // Pairs with no food left are skipped. Inside, visitors are tried in seat order,
                // and the rest are skipped for a pair once its Count is below 1.
                if (meal[i].Count > 0)
                {
                    for (int j = 0; j < visitorsOnTable.Count; j++)
                    {
                        if (visitorsOnTable[j].isNeeds(meal[i].Type))
                        {
                            counter++;
                            if (counter == 3 && !visitorsOnTable[j].order.isBoss)
                            {
                                AchievementsSystem.instance.OpenAchievement(AchievementType.ThreeCatsSimult);
                            }
                            if (visitorsOnTable[j].Feed(meal[i]))
                            {
                                feedShowContributionCount++;
                            }
                            if (isBossOrder(visitorsOnTable[j].order))
                            {
                                UpdateBossProgressBar();
                            }

                            if (meal[i].Count < 1)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            // No sound plays if nothing matched. Joy plays if at least one Feed call returned
            // true, otherwise the pleasant sound plays.
            if (counter > 0)
            {
                if (feedShowContributionCount > 0)
                {
                    SoundSystem.instance.PlaySound(Sound.CatJoy);
                }
                else
                {
                    SoundSystem.instance.PlaySound(Sound.CatPleasant);
                }
            }
        }
        /// <summary>
        /// Покормить кота.
        /// </summary>
        /// <param name="scoreContainer">Еда.</param>
        public void FeedVisitors(ScoreContainer scoreContainer)
        {
            // Converts the container into order pairs and takes the same path as the array
            // overload.
            FeedVisitors(scoreContainer.ToOrderPairs());
        }

        #endregion

        #region private methods

        /// <summary>
        /// После смерти визитера создаем новый с уныния. Если визитеры закончились, то завершаем уровень.
        /// </summary>
        /// <param name="sender">Картонный визитер.</param>
        private void OnVisitorLeft(object sender)
        {
            Visitor visitorLeft = sender as Visitor;

            // If queued visitors remain, the next one takes over the leaver's position, parent and
            // plate, gets its own order, and replaces the leaver in visitorsOnTable. The table
            // size stays the same.
            if (lastVisitorIndex < visitors.Count)
            {
                Visitor visitor = visitors[lastVisitorIndex];
                visitor.thisTransform.position = visitorLeft.thisTransform.position;
                visitor.thisTransform.SetParent(visitorLeft.thisTransform.parent);
                visitor.gameObject.SetActive(true);
                visitor.Inititalize(orders[lastVisitorIndex], visitorLeft.plate);

                visitorsOnTable.Remove(visitorLeft);
                visitorsOnTable.Add(visitors[lastVisitorIndex]);
                lastVisitorIndex++;
            }
            else
            {
                // A lone birthday visitor is removed directly, without comparing it to the sender.
                // Its inner visitors raise this event themselves, so the sender may not be the
                // object stored in the list.
                if (visitorsOnTable.Count == 1 && visitorsOnTable[0] is BirthdayVisitor)
                {
                    visitorsOnTable.Remove(visitorsOnTable[0]);
                }
                else
                {
                    visitorsOnTable.Remove(visitorLeft);
                }

                // The level is complete only after the queue is empty and the last seated visitor
                // is gone.
                if (visitorsOnTable.Count == 0)
                {
                    isCompleted = true;
                }
            }

            if (visitorLeft.needToBeDeactivatedAfterLeave)
            {
                visitorLeft.gameObject.SetActive(false);
            }

            // Counts down the waiting queue shown by the score manager and never goes below zero.
            if (visitorsOutOfTableCount > 0)
            {
                visitorsOutOfTableCount--;
                level.scoreManager.UpdateVisitors(visitorsOutOfTableCount);
            }
        }

        /// <summary>
        /// Takes a pooled object at the mark's position and records it as the target visitor's
        /// awaiting meal, which makes isAwaitingFlyingMeals true. It then flies it to the visitor,
        /// whose callback runs on arrival. typeFromSub selects the mark's sub type instead of its
        /// main type.
        /// </summary>
        private void CreateOneFlyingMeal(SimpleMark mark, Visitor aimVisitor, bool showSprite, bool typeFromSub)
        {
            GameObject flyingObj = flyingMealPool.GetObject(true);
            flyingObj.transform.position = mark.thisTransform.position;

            aimVisitor.AwaitingFlyingMeal = flyingObj;
                                
            SimpleMarkType type = typeFromSub ? mark.subType : mark.type;
            StartCoroutine(flyingObj.GetComponent<FlyScript>()
                .FlyTo(aimVisitor.GetPositionForFlyingFood(), type, showSprite,
                    aimVisitor.OnFlyingFoodReachedAction));
        }

        /// <summary>
        /// Create flying timer to timer's label.
        /// </summary>
        public void CreateFlyingTimer(SimpleMark mark)
        {
            // Works like CreateOneFlyingMeal but flies a time mark to the StepManager timer. No
            // visitor is marked as awaiting.
            GameObject flyingObj = flyingMealPool.GetObject(true);
            flyingObj.transform.position = mark.thisTransform.position;

            StartCoroutine(flyingObj.GetComponent<FlyScript>()
                .FlyTo(StepManager.GetTimerPosition(), SimpleMarkType.TimeMark, true,
                    StepManager.OnFlyingTimerReachedAction));
        }

        /// <summary>
        /// Создает летающую еду по порядку.
        /// </summary>
        public void CreateFlyingMeals(Combination combination, bool containsInvert)
        {
            // Per-visitor sprite limit. Meals beyond it still fly and still count, but are sent
            // with showSprite false.
            int MAX_MEALS = DataManager.instance.commonSettings.maxFlyingMealsPerVisitor;
            // Counts meals sent to each seat during this call. A seat gets no more than its
            // order's remaining first-type count.
            int[] foodDetectorInternalCounters = new int[visitorsOnTable.Count];
            
            // such checks are introduced because with upcoming refactor main
            // visitor on a table has an order of a birthday boy
            bool anyVisitor = visitorsOnTable.Count > 0;
            bool visitorHasOrder = anyVisitor && visitorsOnTable[0].order != null;
                
            // An invert combination cheers and resets the wait of a honey-cat visitor in the first
            // seat. This happens without sending food.
            if (containsInvert && visitorHasOrder && visitorsOnTable[0].order.isHoneyCat)
            {
                visitorsOnTable[0].FeedAnimate();
                visitorsOnTable[0].ResetWaitStepNumber();
            }
                
            for (int i = 0; i < combination.Length; i++)
            {
                SimpleMark currentMark = combination[i];
                if (ReferenceEquals(currentMark, null)) continue;
                if (currentMark.isChained) continue; //индикация для цепочки единицы не нужна, для всего остального она нужна
                if (currentMark.isNotFullPackage) continue;
                // Each pass over the seats sends at most one main-type meal and one sub-type meal,
                // each to the first seat that needs it and still has room.
                bool isRotating = true;
                int countOfPackages = 0;
                // Growing marks at or below the maximum level start with this flag set, so they
                // send no main-type meal.
                bool isFeedShowWasActivated =
                    currentMark.isGrowing && !(currentMark.growingLevel > SimpleMark.growingMaxLevel);
                // Set when HasNotInvertSub returns false. In that case no sub-type meal is sent
                // for this mark.
                bool isSubFeedShowWasActivated = !currentMark.HasNotInvertSub();
                while (isRotating)
                {
                    for (int j = 0; j < visitorsOnTable.Count; j++)
                    {
                        if (!isFeedShowWasActivated && !currentMark.subGeneratingMark
                                                    && visitorsOnTable[j].isNeeds(currentMark.type) &&
                                                    foodDetectorInternalCounters[j] <
                                                    visitorsOnTable[j].order.GetFirstValue())
                        {
                            foodDetectorInternalCounters[j]++;
                            bool showSprite = foodDetectorInternalCounters[j] <= MAX_MEALS;
                            CreateOneFlyingMeal(currentMark, visitorsOnTable[j], showSprite, false);
                            // Resetting here, before SadLongWaitedVisitors runs at the end, keeps
                            // a visitor who just got food from turning sad this step.
                            visitorsOnTable[j].ResetWaitStepNumber();
                            isFeedShowWasActivated = true;
                        }

                        if (!isSubFeedShowWasActivated && currentMark.subDeletableMark &&
                            visitorsOnTable[j].isNeeds(currentMark.subType)
                            && foodDetectorInternalCounters[j] < visitorsOnTable[j].order.GetFirstValue())
                        {
                            foodDetectorInternalCounters[j]++;
                            bool showSprite = foodDetectorInternalCounters[j] <= MAX_MEALS;
                            CreateOneFlyingMeal(currentMark, visitorsOnTable[j], showSprite, true);
                            visitorsOnTable[j].ResetWaitStepNumber();
                            isSubFeedShowWasActivated = true;
                        }

                        if (isFeedShowWasActivated && isSubFeedShowWasActivated)
                        {
                            break;
                        }
                    }

                    countOfPackages++;
                    // A plain mark gets one pass. A package gets countPerFodder passes, and only
                    // the main flag is cleared between them. For example, with countPerFodder 3,
                    // one package can send up to three main-type meals spread across seats, but
                    // only one sub-type meal.
                    if (!currentMark.isPackage || countOfPackages == countPerFodder)
                    //если еда не упоковка, ротируем на 1 ход
                    {
                        isRotating = false;
                    }
                    else
                    {
                        isFeedShowWasActivated = false; // в случае с упаковками, ротируем их до countPerFodder
                    }
                }
            }

            // Every call ages the wait counters, whether or not any meal was sent.
            SadLongWaitedVisitors();
        }



        private void UpdateBossProgressBar()
        {
            // Only valid with a single seated visitor, as set up for boss levels in Initialize.
            Assert.IsTrue(visitorsOnTable.Count == 1);
            float leftCount = visitorsOnTable[0].order.GetFirstValue();
            float orderedCount = visitorsOnTable[0].order.startFirstCount;
            // For example, 6 left of 10 ordered gives a bar value of 0.4 and the text "4/10".
            bossProgressBar.value = 1 - leftCount / orderedCount;
            bossProgressBarText.text = $"{orderedCount - leftCount}/{orderedCount}";
        }

        /// <summary>
        /// Получить все типы еды на занятых столиках.
        /// </summary>
        /// <returns>Типы еды.</returns>
        public List<SimpleMarkType> GetOrderTypes()
        {
            // Concatenates the types of every seated order, so a type shared by two visitors
            // appears twice.
            List<SimpleMarkType> types = new List<SimpleMarkType>();
            
            for (int i = 0; i < visitorsOnTable.Count; i++)
            {
                types.AddRange(visitorsOnTable[i].order.GetTypes());
            }

            return types;
        }

        public void SadAllVisitors()
        {
            for (int i = 0; i < visitorsOnTable.Count; i++)
            {
                visitorsOnTable[i].SadAnimate();
            }
            
            SoundSystem.instance.PlaySoundUnscaled(Sound.CatSad);
        }

        public void JoyAllVisitorsWithCrowdedPlates()
        {
            for (int i = 0; i < visitorsOnTable.Count; i++)
            {
                // Cheers visitors with an invert order, or whose plate already holds food.
                if (visitorsOnTable[i].order.isInvertOrder || visitorsOnTable[i].plate.isCrowded)
                {
                    visitorsOnTable[i].FeedAnimate();
                }
            }
        }

        public void SadLongWaitedVisitors()
        {
            bool wasAtLeastOneHappyCatSad = false;
            for (int i = 0; i < visitorsOnTable.Count; i++)
            {
                if (!visitorsOnTable[i].order.isCakeOrder)
                {
                    // The comparison uses the value before the increment. For example, with
                    // stepsWithoutFoodToSadCat 3, a counter that reads 3 on entry makes the cat
                    // sad and is reset. Cake orders never age.
                    if (visitorsOnTable[i].waitStepNumber++ == stepsWithoutFoodToSadCat)
                    {
                        wasAtLeastOneHappyCatSad = true;
                        visitorsOnTable[i].ResetWaitStepNumber();
                        visitorsOnTable[i].SadAnimate();
                    }
                }
            }

            // The sad sound plays once however many cats turned sad.
            if (wasAtLeastOneHappyCatSad)
            {
                SoundSystem.instance.PlaySoundUnscaled(Sound.CatSad);
            }
        }

        public float CalculateOrderCompletionValue()
        {
            float percentRoundAcuracy = 2;
            // The ratio of food left to the starting total is rounded to two decimals and then
            // inverted. For example, 7 left of 20 gives 0.35, so the result is 0.65.
            float roundedCompletionResult = (float)Math.Round(((float)GetOrderFoodLeftCount() / (float)FoodOrderCountOnStart), (int)percentRoundAcuracy);

            return 1f - roundedCompletionResult;
        }

        public int GetOrderFoodLeftCount()
        {
            // Sums only each order's first-type count over all orders, seated or queued. Other
            // types in an order are not counted.
            int result = 0;
            for (int i = 0; i < orders.Length; i++)
            {
                result += orders[i].GetFirstValue();
            }

            return result;
        }

        #endregion
    }
}
