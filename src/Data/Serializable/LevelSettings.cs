/*
 * Describes one level's layout and rules in serializable form: cells per row, cell index lists for
 * excluded cells, spawn points, custom marks, walls, portals and twelve platform kinds, plus move
 * and time limits, star costs, the mark types in use and the order list. Methods derive runtime
 * data from these arrays: orders grouped from consecutive pairs, mark type lists filtered by spawn
 * phase, per-type probability and ice tables, and checks for whether a mechanic appears anywhere
 * in the level. GetPlatformIndexes and SetPlatformIndexes convert between the twelve platform
 * arrays and a list of lists in one fixed order, so the two methods must stay in step.
 */
using RenriLia.Game;
using RenriLia.Game.Cats;
using RenriLia.Miscellaneous;
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RenriLia.Data.Serializable
{
    [Serializable]
    public class LevelSettings
    {
        /// <summary>
        /// These layout values are marked NonSerialized, so they are never written to or read from
        /// saved level data.
        /// </summary>
        [NonSerialized]
        public float areaWidth = 4.6f;

        [NonSerialized]
        public float firstRowY = 1.27f;

        /// <summary>
        /// Cells per row; the default is nine rows of nine. GetMarksCount sums these values, so the
        /// default grid gives 81.
        /// </summary>
        public int[] rowsCount = new [] { 9, 9, 9, 9, 9, 9, 9, 9, 9 };

        /// <summary>
        /// Cell indexes left without a mark. GetMarksCount subtracts one per entry, so a repeated
        /// index is counted twice.
        /// </summary>
        public int[] exceptCellIndexes = new int[0];

        public int[] spawnPointCellIndexes = new int[0];
        /// <summary>
        /// Read by the mechanic scans: a custom mark's Type, isBreakable, isBubbled or isChained
        /// value each signal that a mechanic is present.
        /// </summary>
        public MarkTypePair[] customTypeMarkIndexes  = new MarkTypePair[0];

        public int[] wallRightIndexes = new int[0];
        public int[] wallDownIndexes = new int[0];
        public int[] portalRightIndexes = new int[0];
        public int[] portalLeftIndexes = new int[0];

        /// <summary>
        /// The twelve platform arrays below are read and written as a group by GetPlatformIndexes,
        /// SetPlatformIndexes and HasPlatforms.
        /// </summary>
        public int[] platformRightIndexes = new int[0];
        public int[] platformLeftIndexes = new int[0];

        public int[] platformUpIndexes = new int[0];
        public int[] platformDownIndexes = new int[0];

        public int[] platformRightCornerIndexes = new int[0];
        public int[] platformLeftCornerIndexes = new int[0];

        public int[] platformUpCornerIndexes = new int[0];
        public int[] platformDownCornerIndexes = new int[0];

        public int[] platformRightICornerIndexes = new int[0];
        public int[] platformLeftICornerIndexes = new int[0];

        public int[] platformUpICornerIndexes = new int[0];
        public int[] platformDownICornerIndexes = new int[0];

        /// <summary>
        /// Also NonSerialized, so it is not part of saved level data.
        /// </summary>
        [NonSerialized]
        public int visitorsOnTableCount = 3;


        public int DefaultNumSteps = 30;
        public int DefaultTime = 30;
        public int[] starsCost = new[] {500, 1000, 1500};
        /// <summary>
        /// Mark types used in this level. The filtered type lists, the probability and ice tables,
        /// and several of the mechanic scans read this array.
        /// </summary>
        public MarkConfigData[] usingMarks = new MarkConfigData[0];

        public int version = 1;

        public int[] exceptBoss = new int[0];
        public int[] exceptVisitors = new int[0];

        public int tutorialIndex = -1;
        public int interactiveTutorialIndex = -1;
        public bool timeMode;

        /// <summary>
        /// Walks orderPairs, starting a new Order at each pair and then pulling in the next Length
        /// - 1 pairs by advancing i inside the loop, so those pairs never start an order of their
        /// own. This loop reads the boss, invert, business cat, honey cat and cake flags only from
        /// the first pair of each group. E.g. lengths 2, any, 1 give two orders: pairs 0 and 1,
        /// then pair 2. A Length of 0 or 1 adds no pairs, and a Length that reaches past the end of
        /// the array throws IndexOutOfRangeException.
        /// </summary>
        public Order[] GetOrders()
        {
            var ordersList = new List<Order>();

            for (var i = 0; i < orderPairs.Length; i++)
            {
                var order = new Order(orderPairs[i]);
                if (orderPairs[i].isBoss) order.isBoss = true;
                if (orderPairs[i].isInvert) order.isInvertOrder = true;
                if (orderPairs[i].isBusinessCat) order.isBusinessCat = true;
                if (orderPairs[i].isHoneyCat) order.isHoneyCat = true;
                if (orderPairs[i].isCakeOrder) order.isCakeOrder = true;
                var partialLen = orderPairs[i].Length;
                while (partialLen-- > 1)
                {
                    i++;
                    order.Add(orderPairs[i]);
                }
                ordersList.Add(order);
            }

            return ordersList.ToArray();
        }
        /// <summary>
        /// Has no initializer, unlike the other arrays; GetOrders and the flag properties below
        /// throw NullReferenceException while it is null.
        /// </summary>
        public OrderPair[] orderPairs;

        /// <summary>
        /// Reads only the first pair. It returns false when that pair is null and throws
        /// IndexOutOfRangeException when the array is empty. IsBoss, IsHoneyCat and IsBirthday work
        /// the same way, and IsBirthday reads isCakeOrder.
        /// </summary>
        public bool IsBusinessCat
        {
            get
            {
                return orderPairs[0] != null && orderPairs[0].isBusinessCat;
            }
        }

        public bool IsBoss
        {
            get
            {
                return orderPairs[0] != null && orderPairs[0].isBoss;
            }
        }

        public bool IsHoneyCat
        {
            get
            {
                return orderPairs[0] != null && orderPairs[0].isHoneyCat;
            }
        }

        public bool IsBirthday
        {
            get
            {
                return orderPairs[0] != null && orderPairs[0].isCakeOrder;
            }
        }

        /// <summary>
        /// Returns the types whose spawnType is 0 or 1, in usingMarks order. A type listed twice
        /// appears twice, and any other spawnType is left out.
        /// </summary>
        public List<int> GetStartFilteredSimpleTypeList()
        {
            var availableMarks = new List<int>();
            for (int i = 0; i < usingMarks.Length; i++)
            {
                if (usingMarks[i].spawnType == 0 || usingMarks[i].spawnType == 1)
                {
                    availableMarks.Add(usingMarks[i].type);
                }
            }
            return availableMarks;
        }

        /// <summary>
        /// Counterpart of the list above, keeping spawnType 0 or 2. E.g. a type with spawnType 1 is
        /// only in the start list, while one with spawnType 0 is in both.
        /// </summary>
        public List<int> GetProcessFilteredSimpleTypeList()
        {
            var availableMarks = new List<int>();
            for (int i = 0; i < usingMarks.Length; i++)
            {
                if (usingMarks[i].spawnType == 0 || usingMarks[i].spawnType == 2)
                {
                    availableMarks.Add(usingMarks[i].type);
                }
            }
            return availableMarks;
        }

        /// <summary>
        /// Builds a table with one slot per SimpleMarkType value, all set to 100, then overwrites
        /// the slot at each usingMarks type with that entry's modifier. For a repeated type, the
        /// last entry wins. A type number outside 0 to the enum value count minus 1 throws
        /// IndexOutOfRangeException.
        /// </summary>
        public int[] GetProbabilityModifiers()
        {
            var probabilityModifiers = new int[Enum.GetValues(typeof(SimpleMarkType)).Length];
            for (int i = 0; i < probabilityModifiers.Length; i++)
            {
                probabilityModifiers[i] = 100;
            }
            foreach (var markConfigData in usingMarks)
            {
                probabilityModifiers[markConfigData.type] = markConfigData.probabilityModifier;
            }
            return probabilityModifiers;
        }

        /// <summary>
        /// Uses the same indexing and range rule as the probability table. Types not in usingMarks
        /// stay false, and each listed type gets its inIce flag.
        /// </summary>
        public bool[] GetIceList()
        {
            var iceList = new bool[Enum.GetValues(typeof(SimpleMarkType)).Length];
            foreach (var markConfigData in usingMarks)
            {
                iceList[markConfigData.type] = markConfigData.inIce;
            }
            return iceList;
        }

        /// <summary>
        /// Returns new lists copied from the twelve platform arrays in a fixed order: right, left,
        /// up and down, then the same four for corners, then for ICorners. Editing the returned
        /// lists leaves the arrays unchanged until SetPlatformIndexes is called.
        /// </summary>
        public List<List<int>> GetPlatformIndexes()
        {
            return new List<List<int>>
            {
                new List<int>(platformRightIndexes),
                new List<int>(platformLeftIndexes),
                new List<int>(platformUpIndexes),
                new List<int>(platformDownIndexes),
                new List<int>(platformRightCornerIndexes),
                new List<int>(platformLeftCornerIndexes),
                new List<int>(platformUpCornerIndexes),
                new List<int>(platformDownCornerIndexes),
                new List<int>(platformRightICornerIndexes),
                new List<int>(platformLeftICornerIndexes),
                new List<int>(platformUpICornerIndexes),
                new List<int>(platformDownICornerIndexes)
            };
        }

        /// <summary>
        /// Inverse of GetPlatformIndexes, so the list positions must follow the same order. Fewer
        /// than twelve lists throws ArgumentOutOfRangeException, and any extra lists are ignored.
        /// </summary>
        public void SetPlatformIndexes(List<List<int>> intListsToMarkIndexes)
        {
            platformRightIndexes = intListsToMarkIndexes[0].ToArray();
            platformLeftIndexes = intListsToMarkIndexes[1].ToArray();
            platformUpIndexes = intListsToMarkIndexes[2].ToArray();
            platformDownIndexes = intListsToMarkIndexes[3].ToArray();
            platformRightCornerIndexes = intListsToMarkIndexes[4].ToArray();
            platformLeftCornerIndexes = intListsToMarkIndexes[5].ToArray();
            platformUpCornerIndexes = intListsToMarkIndexes[6].ToArray();
            platformDownCornerIndexes = intListsToMarkIndexes[7].ToArray();
            platformRightICornerIndexes = intListsToMarkIndexes[8].ToArray();
            platformLeftICornerIndexes = intListsToMarkIndexes[9].ToArray();
            platformUpICornerIndexes = intListsToMarkIndexes[10].ToArray();
            platformDownICornerIndexes = intListsToMarkIndexes[11].ToArray();
        }

        /// <summary>
        /// Counts the cells that hold a mark: e.g. the default 81 cells with 3 excluded give 78.
        /// </summary>
        public int GetMarksCount()
        {
            return rowsCount.Sum() - exceptCellIndexes.Length;
        }

        /// <summary>
        /// Depending on the case, it checks custom marks only, custom marks or usingMarks, or the
        /// wall, portal or platform arrays. WoodBox is matched through SimpleMarkType.Box, and Ice
        /// through isBreakable or inIce. Any value without its own case throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public bool ScanForMechanic(LevelMechanicType levelMechanicType)
        {
            var mechanicIsPresentInLevel = false;
            switch (levelMechanicType)
            {
                case LevelMechanicType.Waffle:
                    mechanicIsPresentInLevel = this.ScanCustomMarks(e => e.Type == (int) SimpleMarkType.Waffle);
                    break;
                case LevelMechanicType.Honey:
                    mechanicIsPresentInLevel = this.ScanCustomMarks(e => e.Type == (int) SimpleMarkType.Honey);
                    break;

                case LevelMechanicType.Yogurt:
                    // Math.Abs lets a negative custom Type also count as yogurt, unlike the other
                    // type checks.
                    mechanicIsPresentInLevel = 
                        this.ScanCustomMarks(e => Math.Abs(e.Type) == (int) SimpleMarkType.Yogurt) || 
                        this.ScanUsingMarks(e => e.type == (int) SimpleMarkType.Yogurt);
                    break;
                    
                case LevelMechanicType.Fodder:
                    mechanicIsPresentInLevel = this.ScanCustomMarks(e => e.Type == (int) SimpleMarkType.Fodder);
                    break;

                case LevelMechanicType.Cake:
                    mechanicIsPresentInLevel = 
                        this.ScanCustomMarks(e => e.Type == (int) SimpleMarkType.Cake) || 
                        this.ScanUsingMarks(e => e.type == (int) SimpleMarkType.Cake);
                    break;

                case LevelMechanicType.Ice:
                    mechanicIsPresentInLevel = 
                        this.ScanCustomMarks(e => e.isBreakable) || 
                        this.ScanUsingMarks(e => e.inIce);
                    break;

                case LevelMechanicType.Bubble:
                    mechanicIsPresentInLevel = this.ScanCustomMarks(e => e.isBubbled);
                    break;

                case LevelMechanicType.Platform:
                    mechanicIsPresentInLevel = this.HasPlatforms();
                    break;

                case LevelMechanicType.Portal:
                    mechanicIsPresentInLevel = this.HasPortals();
                    break;
                    
                case LevelMechanicType.TimeMark:
                    mechanicIsPresentInLevel = 
                        this.ScanCustomMarks(e => e.Type == (int) SimpleMarkType.TimeMark) || 
                        this.ScanUsingMarks(e => e.type == (int) SimpleMarkType.TimeMark);
                    break;

                case LevelMechanicType.LightBox:
                    mechanicIsPresentInLevel = 
                        this.ScanCustomMarks(e => e.Type == (int) SimpleMarkType.LightBox) || 
                        this.ScanUsingMarks(e => e.type == (int) SimpleMarkType.LightBox);
                    break;

                case LevelMechanicType.WoodBox:
                    mechanicIsPresentInLevel = 
                        this.ScanCustomMarks(e => e.Type == (int) SimpleMarkType.Box) || 
                        this.ScanUsingMarks(e => e.type == (int) SimpleMarkType.Box);
                    break;

                case LevelMechanicType.Chain:
                    mechanicIsPresentInLevel = this.ScanCustomMarks(e => e.isChained);
                    break;

                case LevelMechanicType.Wall:
                    mechanicIsPresentInLevel = this.HasWalls();
                    break;

                default:
                    throw new ArgumentOutOfRangeException(nameof(levelMechanicType), levelMechanicType, null);
            }

            return mechanicIsPresentInLevel;
        }

        /// <summary>
        /// Walls exist when either wall array is non-empty; HasPortals and HasPlatforms below apply
        /// the same rule to their own arrays.
        /// </summary>
        private bool HasWalls()
        {
            List<int[]> wallsList = new List<int[]> {this.wallDownIndexes, this.wallRightIndexes};
            foreach (int[] intList in wallsList)
            {
                if (intList.Length > 0)
                {
                    return true;
                }
            }

            return false;
        }

        private bool HasPortals()
        {
            List<int[]> portalsList = new List<int[]> {this.portalLeftIndexes, this.portalRightIndexes};
            foreach (int[] intList in portalsList)
            {
                if (intList.Length > 0)
                {
                    return true;
                }
            }

            return false;
        }

        private bool HasPlatforms()
        {
            List<int[]> platformsList = new List<int[]>
            {
                this.platformRightIndexes,
                this.platformLeftIndexes,
                this.platformUpIndexes,
                this.platformDownIndexes,
                this.platformRightCornerIndexes,
                this.platformLeftCornerIndexes,
                this.platformUpCornerIndexes,
                this.platformDownCornerIndexes,
                this.platformRightICornerIndexes,
                this.platformLeftICornerIndexes,
                this.platformUpICornerIndexes,
                this.platformDownICornerIndexes
            };

            foreach (int[] intList in platformsList)
            {
                if (intList.Length > 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Stops at the first match, and an empty array gives false; ScanCustomMarks below does the
        /// same over customTypeMarkIndexes.
        /// </summary>
        private bool ScanUsingMarks(Predicate<MarkConfigData> predicate)
        {
            for (var i = 0; i < this.usingMarks.Length; i++)
            {
                if (predicate(this.usingMarks[i]))
                {
                    return true;
                }
            }

            return false;
        }

        private bool ScanCustomMarks(Predicate<MarkTypePair> predicate)
        {
            for (var i = 0; i < this.customTypeMarkIndexes.Length; i++)
            {
                if (predicate(this.customTypeMarkIndexes[i]))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Short-circuits in the order Waffle, Honey, Yogurt, so a later scan runs only while the
        /// earlier ones find nothing.
        /// </summary>
        public bool ScanForSubMarksMechanics()
        {
            return 
                this.ScanForMechanic(LevelMechanicType.Waffle) || 
                this.ScanForMechanic(LevelMechanicType.Honey) || 
                this.ScanForMechanic(LevelMechanicType.Yogurt);
        }
    }
}
