/*
 * Models a group of SimpleMarks cleared together, kept as an ordered list without nulls or
 * duplicates, whose marksType comes from the first mark that is not a RenriLia extra. FindCorner
 * and MakeExtra turn one mark into an extra, based on a corner, a round shape or the longest
 * straight run measured by CalculateStraightLength. FindCorner must run first for the corner case.
 * MakeExtra also sets StraightLength, Direction and LastStraightMark, which CreatePawEffect reads.
 * UseExtra and AppendTypes grow the set with marks pulled in by extras or by neighbours.
 * CheckForSounds, UseSub and MultiplyCosts then act on the final set, with sounds grouped so each
 * plays once per call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RenriLia.Game.Marks;
using RenriLia.Sounds;
using RenriLia.Graphics;
using RenriLia.ScoreSystem;

namespace RenriLia.Game.Combinations
{
    public class Combination
    {
        #region Fields

        /// <summary>
        /// GetSimpleMarksList returns this list itself, so a caller changing it changes the
        /// combination.
        /// </summary>
        private readonly List<SimpleMark> marks;

        /// <summary>
        /// Changes only through the StraightLength setter, which never lowers it.
        /// </summary>
        private int straightLength;

        #endregion

        #region Constructors

        /// <summary>
        /// Builds an empty accumulator. marksType stays at the enum default, since
        /// GetCombinationMarkType would throw on an empty list.
        /// </summary>
        public Combination()
        {
            marks = new List<SimpleMark>();
            Direction = Direction.None;
            StraightLength = 2;
        }

        public Combination(SimpleMark[] marksArray, Direction direction = Direction.None, bool isRound = false)
            : this(new List<SimpleMark>(marksArray), direction, isRound) { }

        /// <summary>
        /// Copies the list, so later changes to marksList do not reach this combination. Throws
        /// through GetCombinationMarkType when no mark has a concrete type. MakeExtra turns isRound
        /// into a Bomb.
        /// </summary>
        public Combination(List<SimpleMark> marksList, Direction direction = Direction.None, bool isRound = false)
        {
            marks = new List<SimpleMark>();
            marks.AddRange(marksList);
            Direction = direction;
            StraightLength = 2;
            this.isRound = isRound;
            marksType = GetCombinationMarkType();
        }
        #endregion

        #region Properties

        public Direction Direction { get; set; }

        public int Length
        {
            get { return marks.Count; }
        }

        /// <summary>
        /// Accepts only larger values, so the length starts at 2 and never drops. For example, a
        /// computed 1 leaves it at 2.
        /// </summary>
        public int StraightLength
        {
            get { return straightLength; }
            private set
            {
                if (value > straightLength)
                { straightLength = value; }
            }
        }

        public bool isRound { get; private set; }

        public SimpleMarkType marksType { get; private set; }

        /// <summary>
        /// The mark at the far end of the longest straight run, set by CalculateStraightLength.
        /// </summary>
        public SimpleMark LastStraightMark { get; private set; }

        /// <summary>
        /// Set by FindCorner and null until it finds a corner.
        /// </summary>
        public SimpleMark CornerMark { get; private set; }

        #endregion

        #region Methods

        private SimpleMarkType GetCombinationMarkType()
        {
            for (int i = 0; i < marks.Count; i++)
            {
                SimpleMark mark = marks[i];

                // Skips RenriLia marks, which carry no concrete type, unless the group has a
                // single mark.
                if (mark.extraType != ExtraMarkType.RenriLia || Length == 1)
                    return mark.type;
            }

            // Reached when every mark is RenriLia and there is more than one, and also when the
            // list is empty.
            throw new Exception("В коллекции фишек не найдена ни одна фишка имеющая конкретный тип!");
        }

        public SimpleMark this[int index]
        {
            get { return marks[index]; }
        }

        /// <summary>
        /// Lets foreach walk the marks without a typed interface.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return marks.GetEnumerator();
        }

        public IEnumerable<SimpleMark> GetSimpleMarks()
        {
            for (int i = 0; i < marks.Count; i++)
            {
                yield return marks[i];
            }
        }

        public List<SimpleMark> GetSimpleMarksList()
        {
            return marks;
        }

        /// <summary>
        /// Acts only on more than 3 marks. An extraAble corner wins first. Otherwise, for a
        /// straight run of 4 or more or a round shape, the first extraAble hot or extra-hot mark is
        /// used, or failing that the first extraAble falling mark. If neither exists, no extra is
        /// made.
        /// </summary>
        public void MakeExtra(bool onlyBomb = false)
        {
            StraightLength = CalculateStraightLength();

            if (Length > 3)
            {
                if (ReferenceEquals(CornerMark, null) == false && CornerMark.extraAble)
                    CalculateAndSetExtraType(CornerMark, cornerMode: true, onlyBomb: onlyBomb);
                else if (StraightLength >= 4 || isRound)
                {
                    SimpleMark firstFalling = null;

                    for (int i = 0; i < marks.Count; i++)
                    {
                        SimpleMark mark = marks[i];
                        if (mark.extraAble == false)
                            continue;
                        if (mark.isHot || mark.isExtraHot)
                        {
                            CalculateAndSetExtraType(mark, onlyBomb: onlyBomb);
                            return;
                        }
                        if (ReferenceEquals(firstFalling, null) && mark.isFalling)
                            firstFalling = mark;
                    }

                    if (ReferenceEquals(firstFalling, null) == false)
                    {
                        CalculateAndSetExtraType(firstFalling, onlyBomb: onlyBomb);
                    }
                }
            }
        }

        /// <summary>
        /// Merges in each extra mark's GetExtraCombination, skipping hot and chained marks. The
        /// loop rereads marks.Count, so extras pulled in are triggered in the same pass.
        /// </summary>
        public void UseExtra()
        {
            for (int i = 0; i < marks.Count; i++)
            {
                SimpleMark mark = marks[i];
                if (!ReferenceEquals(mark, null) && mark.extraType != ExtraMarkType.None
                    && mark.isHot == false && mark.isChained == false)
                    Append(mark.GetExtraCombination(marksType));
            }
        }

        /// <summary>
        /// If the chosen mark already holds an extra, a dummy mark takes the new type, and the old
        /// mark is cooled and records it in nextExtraType. Rules run in order: onlyBomb, then
        /// straight 5 or more gives RenriLia, then corner gives BothExploder, then round gives
        /// Bomb, then straight 4 gives an exploder across the run's direction.
        /// </summary>
        private void CalculateAndSetExtraType(SimpleMark mark, bool cornerMode = false, bool onlyBomb = false)
        {
            SimpleMark previousMark = null;

            if (mark.extraType != ExtraMarkType.None)
            {
                previousMark = mark;
                mark = SimpleMark.DummySimpleMark;
                previousMark.isHot = false;
                previousMark.isExtraHot = false;
            }

            if (onlyBomb)
            {
                // A bomb made from a Special mark carries the Brocolli type.
                if (mark.type == SimpleMarkType.Special)
                    mark.type = SimpleMarkType.Brocolli;
                mark.SetExtraType(ExtraMarkType.Bomb);
            }
            else if (StraightLength >= 5)
                mark.SetExtraType(ExtraMarkType.RenriLia);
            else if (cornerMode)
                mark.SetExtraType(ExtraMarkType.BothExploder);
            else if (isRound)
                mark.SetExtraType(ExtraMarkType.Bomb);
            else if (StraightLength == 4)
            {
                switch (Direction)
                {
                    // A vertical run of 4 (Up or Down) gives a horizontal exploder, and a
                    // horizontal run gives a vertical one.
                    case Direction.Up:
                    case Direction.Down:
                        mark.SetExtraType(ExtraMarkType.HorizontalExploder);
                        break;

                    case Direction.Right:
                    case Direction.Left:
                        mark.SetExtraType(ExtraMarkType.VerticalExploder);
                        break;
                }
            }

            mark.CalculateExtraLivesCount();

            if (!ReferenceEquals(previousMark, null))
                previousMark.nextExtraType = mark.extraType;

            // Sound
            SoundSystem.instance.PlaySound(RenriLia.Sounds.Sound.ExtraCreate);
            // Marks the mark as a fresh extra, which UseExtra skips, so it is not set off by the
            // clear that created it.
            mark.isHot = true;
        }

        /// <summary>
        /// From every mark, walks Right and then Up while the next neighbour matches and the walked
        /// mark has marksType, and keeps the longest count, its end mark and its direction. For a
        /// row of 4 from its leftmost mark, the count goes 1 to 4, Direction becomes Right and
        /// LastStraightMark is the rightmost mark. A single mark returns 1.
        /// </summary>
        private int CalculateStraightLength()
        {
            int maxLength = 1, currentLength = 1;

            if (Length == 1)
                return maxLength;

            for (int i = 0; i < marks.Count; i++)
            {
                SimpleMark mark = marks[i];
                Direction[] possibleDirections = new[] { Direction.Right, Direction.Up };

                for (int u = 0; u < possibleDirections.Length; u++)
                {
                    SimpleMark neighbor = mark;
                    Direction currentDirection = possibleDirections[u];
                    if (ReferenceEquals(neighbor, null) == false)
                    {
                        while (neighbor.NeighborIsSameAndMatchable(currentDirection) &&
                               neighbor.type == marksType)
                        {
                            currentLength++;
                            neighbor = neighbor.neighbors.FromDirection(currentDirection);
                        }

                        if (currentLength > maxLength)
                        {
                            LastStraightMark = neighbor;
                            maxLength = currentLength;
                            Direction = currentDirection;
                        }
                    }

                    // Resets for the next direction, so counts never carry over between directions
                    // or marks.
                    currentLength = 1;
                }
            }

            return maxLength;
        }

        /// <summary>
        /// Scales only marks that can be destroyed now. Mathf.RoundToInt rounds halves to even, so
        /// a cost of 15 times 1.5 gives 22.
        /// </summary>
        public void MultiplyCosts(float multiplier)
        {
            for (int i = 0; i < marks.Count; i++)
            {
                var mark = marks[i];

                if (mark.canDestroyedNow)
                {
                    mark.costInPoints = Mathf.RoundToInt(mark.costInPoints * multiplier);
                }
            }
        }

        /// <summary>
        /// Collects near marks into a separate combination first, so the loop over marks does not
        /// also scan the marks being added.
        /// </summary>
        public void AppendTypes(params SimpleMarkType[] findTypes)
        {
            var newCombination = new Combination();
            for (int i = 0; i < marks.Count; i++)
            {
                newCombination.Append(marks[i].GetNearMarksOfType(findTypes));
            }
            Append(newCombination);
        }

        /// <summary>
        /// Runs only for runs longer than 2 with a known end mark. The effect is turned 90 degrees
        /// for upward runs and 0 otherwise.
        /// </summary>
        public void CreatePawEffect(EffectManager effectManager)
        {
            if (straightLength > 2 && !ReferenceEquals(LastStraightMark, null))
                effectManager.CreatePawEffect(LastStraightMark.thisTransform.position, straightLength,
                    Direction == Direction.Up ? 90f : 0);
        }

        /// <summary>
        /// CornerMark keeps any earlier value when no corner is found.
        /// </summary>
        public void FindCorner()
        {
            for (int i = 0; i < marks.Count; i++)
            {
                SimpleMark mark = marks[i];

                var sameAboveAndBelow = mark.TwoSideNeighborsIsSame(Direction.Down);
                var sameLeftAndRight = mark.TwoSideNeighborsIsSame(Direction.Left);

                // A mark with same-type neighbors both along one axis and along the other is the
                // corner of an L, T or cross shape; only the first one found is kept.
                if (sameAboveAndBelow || mark.TwoNeighborsIsSame(Direction.Down) ||
                    mark.TwoNeighborsIsSame(Direction.Up))
                    if (sameLeftAndRight ||
                        mark.TwoNeighborsIsSame(Direction.Right) || mark.TwoNeighborsIsSame(Direction.Left))
                    {
                        CornerMark = mark;
                        break;
                    }
            }
        }

        public void MarkAsAbleToMakeInvertSub()
        {
            for (int i = 0; i < marks.Count; i++)
            {
                SimpleMark mark = marks[i];
                mark.isAbleToMakeInvertSub = true;
            }
        }

        /// <summary>
        /// Ignores null and duplicates, so the list acts as an ordered set.
        /// </summary>
        public void Add(SimpleMark mark)
        {
            if (ReferenceEquals(mark, null) == false)
                if (Contains(mark) == false)
                    marks.Add(mark);
        }

        /// <summary>
        /// Like Add, but accepts only marks whose isDieByExtra is true.
        /// </summary>
        public void AddByExtra(SimpleMark mark)
        {
            if (ReferenceEquals(mark, null) == false &&
                Contains(mark) == false && mark.isDieByExtra)
                marks.Add(mark);
        }

        public void Add(params SimpleMark[] markArray)
        {
            for (int i = 0; i < markArray.Length; i++)
                Add(markArray[i]);
        }

        public bool Contains(SimpleMark mark)
        {
            return marks.Contains(mark);
        }

        /// <summary>
        /// True when every mark of the other combination is here, so an empty argument gives true.
        /// </summary>
        public bool Contains(Combination combination)
        {
            for (int i = 0; i < combination.Length; i++)
            {
                SimpleMark mark = combination[i];
                if (!marks.Contains(mark))
                    return false;
            }

            return true;
        }

        public bool ContainsType(SimpleMarkType type, bool includeSub = false)
        {
            for (int i = 0; i < marks.Count; i++)
            {
                SimpleMark mark = marks[i];
                // With includeSub, a match on subType also counts.
                if (mark.type == type || includeSub && mark.subType == type)
                    return true;
            }

            return false;
        }

        public bool ContainsAtLeastOneType(List<SimpleMarkType> types, bool includeSub = false)
        {
            for (int i = 0; i < types.Count; i++)
            {
                SimpleMarkType type = types[i];
                if (ContainsType(type, includeSub))
                    return true;
            }

            return false;
        }

        public bool ContainsBreakable()
        {
            for (int i = 0; i < marks.Count; i++)
                if (marks[i].isBreakable)
                    return true;

            return false;
        }

        /// <summary>
        /// Duplicates and nulls are dropped by Add.
        /// </summary>
        public void Append(Combination combination)
        {
            for (int i = 0; i < combination.Length; i++)
                Add(combination[i]);
        }

        /// <summary>
        /// Collects flags in one pass so each sound plays at most once, however many marks qualify.
        /// Packages that are not full add the inflate sound and full ones add the explode sound,
        /// and both can play together.
        /// </summary>
        public void CheckForSounds()
        {
            bool chainAvailable = false;
            bool fodderInflate = false;
            bool fodderExplode = false;
            bool bubble = false;
            bool cake = false;
            bool lightBox = false;
            bool box = false;
            bool ice = false;
            bool yogurth = false;

            for (int i = 0; i < marks.Count; i++)
            {
                if (chainAvailable == false && marks[i].isChained)
                    chainAvailable = true;

                if ((fodderInflate == false || fodderExplode == false) && marks[i].isPackage)
                {
                    if (marks[i].isNotFullPackage)
                        fodderInflate = true;
                    else
                        fodderExplode = true;
                }

                if (bubble == false && marks[i].isBubbled)
                    bubble = true;

                if (cake == false && marks[i].isGrowing && marks[i].isReadyToBreak)
                    cake = true;

                if (lightBox == false && marks[i].type == SimpleMarkType.LightBox)
                    lightBox = true;

                if (box == false && marks[i].type == SimpleMarkType.Box)
                    box = true;

                if (ice == false && marks[i].isBreakable)
                    ice = true;

                if (yogurth == false && marks[i].type == SimpleMarkType.Yogurt)
                    yogurth = true;
            }

            if (chainAvailable)
                SoundSystem.instance.PlaySound(RenriLia.Sounds.Sound.ChainExplode);

            if (fodderInflate)
                SoundSystem.instance.PlaySound(RenriLia.Sounds.Sound.FodderInflate);

            if (fodderExplode)
                SoundSystem.instance.PlaySound(RenriLia.Sounds.Sound.FodderExplode);

            if (bubble)
                SoundSystem.instance.PlaySound(RenriLia.Sounds.Sound.BubbleExplode);

            if (cake)
                SoundSystem.instance.PlaySound(RenriLia.Sounds.Sound.CakeTake);

            if (lightBox)
                SoundSystem.instance.PlaySound(RenriLia.Sounds.Sound.LightBoxExplode);

            if (box)
                SoundSystem.instance.PlaySound(RenriLia.Sounds.Sound.BoxExplode);

            if (ice)
                SoundSystem.instance.PlaySound(RenriLia.Sounds.Sound.IceCrash);

            if (yogurth)
                SoundSystem.instance.PlaySound(RenriLia.Sounds.Sound.YogurtSpread);
        }

        /// <summary>
        /// Each mark's UseSub can set waffleIsActive and autoComboFilledType by reference.
        /// HoneySpread plays whenever autoComboFilledType is not None after the pass, including a
        /// value the caller set beforehand.
        /// </summary>
        public void UseSub(ScoreContainer scoreContainer, ref SimpleMarkType autoComboFilledType)
        {
            bool waffleIsActive = false;

            for (int i = 0; i < Length; i++)
                marks[i].UseSub(scoreContainer, ref autoComboFilledType, ref waffleIsActive);

            if (waffleIsActive)
                SoundSystem.instance.PlaySound(RenriLia.Sounds.Sound.WaffleExplode);
            if (autoComboFilledType != SimpleMarkType.None)
                SoundSystem.instance.PlaySound(RenriLia.Sounds.Sound.HoneySpread);
        }
        #endregion

    }
}
