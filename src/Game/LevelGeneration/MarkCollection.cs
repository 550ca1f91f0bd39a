/*
 * Holds every mark on the board in one array filled from the pool in order. It offers the bulk
 * operations the game runs on them: random initial types, custom overrides from the level
 * settings, neighbor linking, shuffling, flag resets, filtered queries and extra-type assignment.
 * CheckPostGenerateThings must run before the bubble methods, since it creates the bubble list.
 * CheckSlidePointOnStaticMarks recomputes slide points of static marks after generation, and
 * StartFlyOfBubbles calls it again once every bubble has landed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using RenriLia.Data;
using RenriLia.Data.Serializable;
using RenriLia.Game.Combinations;
using RenriLia.Game.Marks;
using RenriLia.Sounds;
using UnityEngine;

namespace RenriLia.Game.LevelGeneration
{
    public class MarkCollection
    {

        // marks collection
        readonly SimpleMark[] marks;
        /// <summary>
        /// Null until CheckPostGenerateThings creates it; hasBubbledMarks, StartFlyOfBubbles and
        /// DeleteFromBubbleList all need it to exist.
        /// </summary>
        List<SimpleMark> bubbleMarks;
        public int Count { get; private set; }
        public SimpleMark this[int index] { get { return marks[index]; } set { marks[index] = value; } }

        /// <summary>
        /// Every pooled mark first gets a random type from the start list, then each custom entry
        /// overrides the marks it covers.
        /// </summary>
        public MarkCollection(ObjectsPool poolOfMarks, ObjectsPool subMarksPool, ObjectsPool placeHoldersPool, LevelSettings levelSettings, MarkTypePair[] customTypeMarkIndexes)
        {
            //predefined types
            var startFilteredSimpleTypeList = levelSettings.GetStartFilteredSimpleTypeList();
            var processFilteredSimpleTypeList = levelSettings.GetProcessFilteredSimpleTypeList();
            var iceList = levelSettings.GetIceList();
            var probabilityModifiers = levelSettings.GetProbabilityModifiers();

            //create random types
            marks = new SimpleMark[poolOfMarks.Count];

            for (int i = 0; i < poolOfMarks.Count; i++)
            {
                marks[i] = poolOfMarks.GetObject().GetComponent<SimpleMark>();
            }

            for (int i = 0; i < poolOfMarks.Count; i++)
            {
                marks[i].Initialize(this, subMarksPool, placeHoldersPool, processFilteredSimpleTypeList, probabilityModifiers, iceList);
                marks[i].ChangeType(SimpleMarkType.None, false, true, startFilteredSimpleTypeList, false);
            }

            //predefined custom types
            if (customTypeMarkIndexes != null)
            {
                for (int i = 0; i < customTypeMarkIndexes.Length; i++)
                {
                    int markIndex = customTypeMarkIndexes[i].Index;
                    int length = customTypeMarkIndexes[i].Length;
                    // Each entry covers Length consecutive indexes from Index: Index 5 with Length
                    // 3 sets 5, 6 and 7. The do-while always handles at least one mark, so Length
                    // 0 or 1 both set only Index.
                    do
                    {
                        var simpleMark = marks[markIndex].GetComponent<SimpleMark>();
                        if (simpleMark != null)
                        {
                            // For example, a Type of -4 gives a submark of type 4; zero or
                            // positive values set the type and the four flags directly.
                            if (customTypeMarkIndexes[i].Type < 0)
                            {
                                // if the Type value in JSON is NEGATIVE, the mark is to be SUBMARK
                                simpleMark.MakeSub((SimpleMarkType)(customTypeMarkIndexes[i].Type * -1));
                            }
                            else
                            {
                                simpleMark.ChangeType((SimpleMarkType)customTypeMarkIndexes[i].Type, false, false, null, false);
                                // An ExtraType of 0 leaves the mark's extra type unchanged.
                                if (customTypeMarkIndexes[i].ExtraType != 0) simpleMark.SetExtraType((ExtraMarkType)customTypeMarkIndexes[i].ExtraType, true, false);
                                simpleMark.isChained = customTypeMarkIndexes[i].isChained;
                                simpleMark.isStatic = customTypeMarkIndexes[i].isStatic;
                                simpleMark.isBreakable = customTypeMarkIndexes[i].isBreakable;
                                simpleMark.isBubbled = customTypeMarkIndexes[i].isBubbled;
                            }
                            
                        }

                        if (length > 1) markIndex++;
                    } while (--length > 0);
                }
            }

            // Count is assigned before SetAllNeighbors because that method loops up to Count,
            // which is 0 until this line.
            Count = marks.Length;
            SetAllNeighbors();
        }

        /// <summary>
        /// Two separate passes: every mark's neighbors are reset before the first SetNeighborsHalf
        /// call runs.
        /// </summary>
        public void SetAllNeighbors()
        {
            for (int i = 0; i < Count; i++) marks[i].neighbors.ResetNeighbors();
            for (int i = 0; i < Count; i++) marks[i].neighbors.SetNeighborsHalf();
        }

        /// <summary>
        /// Fisher–Yates shuffle in place: the integer Random.Range excludes its upper bound, so
        /// position i swaps with one of i..Length-1. This changes which mark the indexer and
        /// GetRandomMark return for a given index.
        /// </summary>
        public void Mix()
        {
            SimpleMark simpleMark;
            int index;
            for (int i = 0; i < marks.Length; i++)
            {
                index = UnityEngine.Random.Range(i, marks.Length);

                //changing
                simpleMark = marks[i];
                marks[i] = marks[index];
                marks[index] = simpleMark;
            }
        }

        public bool hasMovingMarks()
        {
            for (int i = 0; i < marks.Length; i++)
            {
                if (marks[i].isMoving) return true;
            }
            return false;
        }

        public bool hasBubbledMarks()
        {
            return bubbleMarks.Count > 0;
        }

        /// <summary>
        /// Clears all five per-turn state flags on every mark, not only isHot.
        /// </summary>
        public void ResetHot()
        {
            for (int i = 0; i < marks.Length; i++)
            {
                var mark = marks[i];
                mark.isHot = false;
                mark.isFalling = false;
                mark.isFallingLast = false;
                mark.isBeaten = false;
                mark.isExtraHot = false;
            }
        }

        /// <summary>
        /// A beaten mark and the mark directly below it are marked ready to break if breakable;
        /// isBeaten is then cleared, so each beaten mark is handled once.
        /// </summary>
        public void FindBeatenAndBreakBreakable()
        {
            SimpleMark beatenMark;
            for (int i = 0; i < marks.Length; i++)
            {
                beatenMark = marks[i];
                if (beatenMark.isBeaten)
                {
                    if (beatenMark.isBreakable) { beatenMark.isReadyToBreak = true; }

                    var markAfterBeaten = beatenMark.neighbors.Bottom;
                    // ReferenceEquals tests for a true null reference and skips Unity's overloaded
                    // equality.
                    if (!ReferenceEquals(markAfterBeaten, null))
                    {
                        if (markAfterBeaten.isBreakable) { markAfterBeaten.isReadyToBreak = true; }
                    }
                    beatenMark.isBeaten = false;
                }
            }
        }

        public bool HasType(SimpleMarkType type)
        {
            foreach (var element in marks)
            {
                if (element.type == type) return true;
            }
            return false;
        }

        public void ResetSubGenerating()
        {
            // reset flying subGeneratingMarks
            for (int i = 0; i < marks.Length; i++)
            {
                var mark = marks[i];
                mark.subGeneratingMark = false;
            }
        }

        public void RetypeAllMarks()
        {
            // rerolls all the changeable marks on the table of allowed types
            for (int i = 0; i < marks.Length; i++)
            {
                var mark = marks[i];
                if (mark.isTemporarilyChangeable || mark.isChangeAble)
                    mark.ChangeType(SimpleMarkType.None, false, true, null, true);
            }
        }

        public void ResetTemporarilyChangeable()
        {
            // reset temporarilyChangeable flag
            for (int i = 0; i < marks.Length; i++)
            {
                marks[i].isTemporarilyChangeable = false;
            }
        }

        /// <summary>
        /// With no condition the combination is built on the collection's own array; with one, on a
        /// new array of just the matching marks.
        /// </summary>
        public Combination AllMarks(Predicate<SimpleMark> additiveCondition = null)
        {
            // find all marks or those matching a condition and return them as one combination
            var Marks = additiveCondition == null ? marks : this.MarksWhichList(additiveCondition).ToArray();
            return new Combination(Marks, Direction.None, false);
        }

        /// <summary>
        /// Lazy: nothing is checked until the result is enumerated, so marks changed before then
        /// are seen in their new state.
        /// </summary>
        public IEnumerable AllMarksOfType(SimpleMarkType type, Predicate<SimpleMark> additiveCondition = null)
        {
            for (int i = 0; i < marks.Length; i++)
            {
                SimpleMark mark = marks[i];

                if (mark.type == type)
                {
                    if (additiveCondition == null || additiveCondition(mark))
                    {
                        yield return mark;
                    }
                }
            }
        }

        public IEnumerable MarksWhich(Predicate<SimpleMark> predicate)
        {
            for (int i = 0; i < marks.Length; i++)
            {
                SimpleMark mark = marks[i];

                if (predicate(mark)) yield return mark;
            }
        }

        /// <summary>
        /// Eager form of MarksWhich: the predicate runs over every mark right away, in array order.
        /// </summary>
        public List<SimpleMark> MarksWhichList(Predicate<SimpleMark> predicate)
        {
            List<SimpleMark> matchingMarks = new List<SimpleMark>();
            foreach(SimpleMark mark in this.MarksWhich(predicate))
            {
                matchingMarks.Add(mark);
            }
            return matchingMarks;
        }

        public void CheckPostGenerateThings()
        {
            bubbleMarks = new List<SimpleMark>();
            // Post Generate
            // check marks for
            //- Chained
            //- Static
            //- Breakable
            //- Bubbled
            for (int i = 0; i < marks.Length; i++)
            {
                var mark = marks[i];
                mark.CheckIsChained();
                mark.CheckIsStatic();
                mark.CheckIsBreakable();
                mark.CheckIsBubbled(ref bubbleMarks);

            }
        }

        /// <summary>
        /// Gives random extra types to the first marks that accept one and have none, stopping
        /// after count marks; if too few qualify, fewer change. With count 2 and only one eligible
        /// mark, just that mark changes.
        /// </summary>
        public void MakeRandomExtra(int count, params ExtraMarkType[] extraTypes)
        {
            // give random extra types to marks
            // count - number of marks to add special
            // extraTypes - select random extra type from array presented
            if (count <= 0 || count > marks.Length) { return; }
            int counter = 0;

            // Mix reorders the array itself, so the marks picked below sit at random positions.
            Mix();
            for (int i = 0; counter < count && i < marks.Length; i++)
            {
                var mark = marks[i];
                if (!ReferenceEquals(mark, null) && mark.extraAble && mark.extraType == ExtraMarkType.None)
                {
                    mark.SetExtraType(extraTypes[UnityEngine.Random.Range(0, extraTypes.Length)], true, false);
                    counter++;
                }
            }
        }

        public void SetFullMaterialToAllMarks()
        {
            for (int i = 0; i < marks.Length; i++)
            {
                var mark = marks[i];
                mark.SetFullMaterial();
            }
        }

        /// <summary>
        /// The shared counter goes to each bubble; the sound plays only if the counter is above 0,
        /// the coroutine polls until it falls back to 0, then slide points are recomputed.
        /// </summary>
        public IEnumerator StartFlyOfBubbles()
        {
            Container<int> flyingBubblesCount = new Container<int>(0);
            for (int i = 0; i < bubbleMarks.Count; i++)
            {
                // Start Flying
                bubbleMarks[i].StartBubbleFly(flyingBubblesCount);
            }

            if (flyingBubblesCount.Value > 0)
            {
                SoundSystem.instance.PlaySoundUnscaled(Sound.BubbleFlight);
            }
            while (flyingBubblesCount.Value > 0)
            {
                yield return WaitInstructions.WaitForChecking;
            }
            CheckSlidePointOnStaticMarks();
        }
        public void DeleteFromBubbleList(SimpleMark simpleMark)
        {
            bubbleMarks.Remove(simpleMark);
        }

        /// <summary>
        /// Top row first (larger y), then left to right within a row; the parameter hides the marks
        /// field.
        /// </summary>
        public List<SimpleMark> SortMarksByPosition(List<SimpleMark> marks)
        {
            return marks.OrderByDescending(x => x.thisTransform.position.y).ThenBy(x => x.thisTransform.position.x).ToList();
        }

        /// <summary>
        /// Every static mark loses its slide point before any is rechecked, and rechecks run top to
        /// bottom, so no recheck sees a point left over on another static mark.
        /// </summary>
        public void CheckSlidePointOnStaticMarks()
        {
            List<SimpleMark> MarksToCheck = MarksWhichList((SimpleMark mark) => mark.isStatic);

            MarksToCheck = SortMarksByPosition(MarksToCheck);

            //Disabling Checks
            for (int i = 0; i < MarksToCheck.Count; i++)
            {
                MarksToCheck[i].DisableSlidePoint();
            }

            //Enabling Checks and Updating
            for (int i = 0; i < MarksToCheck.Count; i++)
            {
                MarksToCheck[i].RecheckSlidePoint();
            }
        }

        /// <summary>
        /// The upper bound is excluded, so the index runs from 0 to Count-1.
        /// </summary>
        public SimpleMark GetRandomMark()
        {
            return marks[UnityEngine.Random.Range(0, Count)];
        }

        /// <summary>
        /// Only marks that already carry an extra type are switched to the given one; marks with
        /// None stay as they are.
        /// </summary>
        public void SetAllExtraMarks(ExtraMarkType extraType)
        {
            for (int i = 0; i < marks.Length; i++)
            {
                var mark = marks[i];
                if (!ReferenceEquals(mark, null) && (mark.extraType != ExtraMarkType.None)) mark.SetExtraType(extraType, true, false);
            }
        }

        /// <summary>
        /// Runs the action on every mark in array order, with no null check.
        /// </summary>
        public void SetAllMarks(Action<SimpleMark> action)
        {
            for (int i = 0; i < marks.Length; i++)
            {
                var mark = marks[i];
                action(mark);
            }
        }
    }
}
