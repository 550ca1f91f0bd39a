/*
 * Turns touches on the board into game moves. A touch that starts on a mark and moves past the
 * dead zone becomes a swipe toward a portal partner or a neighbor. A touch released in place
 * becomes a tap that selects, swaps, explodes, picks marks or applies a bonus, depending on the
 * active mode. Swipes and taps both feed CheckSwapPossibilites, which sends each pair to the
 * RenriLia, extra-combo, growing or plain-swap coroutine. Each of these reaches Processing, which
 * holds the static isProcessing flag, turns playability off, decrements the step counter for
 * non-bonus moves, deletes combinations and hands the collected score to the score manager,
 * ability manager and bar.
 */
using RenriLia.Data;
using RenriLia.Debug;
using RenriLia.Services;
using RenriLia.Game;
using RenriLia.Game.Bonuses;
using RenriLia.Game.Cats;
using RenriLia.Game.Combinations;
using RenriLia.Game.LevelGeneration;
using RenriLia.Game.Marks;
using RenriLia.Graphics;
using RenriLia.ScoreSystem;
using static RenriLia.Services.AnalyticsParameters;
using RenriLia.Sounds;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RenriLia.InputSystem
{
    /// <summary>
    /// The three events are static, so they are shared by every instance. OnDestroy clears
    /// OnStableState and OnPlayerAction. OnMarksChosenInMarkChooseMode is cleared by
    /// DisableMarkChooseMode instead. Processing relies on the level and bar fields, which are only
    /// filled when Level.OnLevelInitialized fires.
    /// </summary>
    [RequireComponent(typeof(LevelGenerator))]
    public class SwipeControl : MonoBehaviour
    {
        /// <summary>
        /// Raised through InvokeOnPlayerAction when a move is committed in OnActionStuff. It is
        /// also raised when a swap is rejected because it would form no combination.
        /// </summary>
        public delegate void PlayerAction();

        /// <summary>
        /// Raised after a rejected swap has been animated back and all neighbor links have been
        /// rebuilt. At that point the board is back in its pre-swipe layout.
        /// </summary>
        public delegate void StableState();

        /// <summary>
        /// The handler receives the chosenMarks field itself, not a copy. DisableMarkChooseMode
        /// clears that list right after the handler returns, so a subscriber that keeps the marks
        /// must copy them first.
        /// </summary>
        public delegate void MarksChosenInMarkChooseMode(List<SimpleMark> chosenMarks);

        public static event PlayerAction OnPlayerAction;

        public static event StableState OnStableState;

        /// <summary>
        /// DisableMarkChooseMode sets this event to null, so every choose session needs a fresh
        /// subscription.
        /// </summary>
        public static event MarksChosenInMarkChooseMode OnMarksChosenInMarkChooseMode;

        /// <summary>
        /// Dispatches a pair of extra marks to a coroutine chosen by the first mark's extraType;
        /// the neighbor's extraType then picks the variant inside that coroutine. Bonuses call it
        /// with Direction.None and a temporary mark whose type is None, which skips the swap
        /// animation. Extra types other than the five listed start no coroutine.
        /// </summary>
        private void UseExtraCombo(SimpleMark markAsSimple, Direction dir, SimpleMark neighborAsSimple, bool byBonus, bool isPortal = false)
        {
            // Analytics are sent only when the debug settings enable event logging. byBonus
            // chooses between the bonus-combo and player-combo event types.
            if (DebugControlled.settings.enableLogEvents)
            {
                FirebaseSystem.instance.LogEvent(byBonus ? AnalyticsEventType.ExtraBonusCombo : AnalyticsEventType.ExtraCombo,
                    new CombineExtraParameter(
                        SerializeManager.levelIndex,
                        markAsSimple.extraType,
                        neighborAsSimple.extraType)
                    .ToArray());
            }

            switch (markAsSimple.extraType)
            {
                case ExtraMarkType.VerticalExploder:
                case ExtraMarkType.HorizontalExploder:
                    StartCoroutine(ExtraComboVorH(markAsSimple, dir, neighborAsSimple, isPortal));
                    break;
                case ExtraMarkType.BothExploder:
                    StartCoroutine(ExtraComboVH(markAsSimple, dir, neighborAsSimple, isPortal));
                    break;
                case ExtraMarkType.Bomb:
                    StartCoroutine(ExtraComboBomb(markAsSimple, dir, neighborAsSimple, isPortal));
                    break;
                case ExtraMarkType.RenriLia:
                    StartCoroutine(ExtraComboRenriLia(markAsSimple, dir, neighborAsSimple, byBonus, isPortal));
                    break;
            }
        }

        /// <summary>
        /// The first mark is a RenriLia. Against an exploder or a bomb, every eligible mark of the
        /// neighbor's colour type takes the neighbor's extra and all of them detonate together.
        /// Against a second RenriLia, every eligible mark on the board is processed at once. Any
        /// other neighbor extra falls through the switch and does nothing.
        /// </summary>
        private IEnumerator ExtraComboRenriLia(SimpleMark markAsSimple, Direction dir, SimpleMark neighborAsSimple, bool byBonus, bool isPortal = false)
        {
            // The Container lets the swap coroutine write its result back while this coroutine
            // waits on it.
            var swapSuccessful = new Container<bool>(false);
            var combination = new Combination();

            switch (neighborAsSimple.extraType)
            {
                case ExtraMarkType.VerticalExploder:
                case ExtraMarkType.HorizontalExploder:
                case ExtraMarkType.BothExploder:
                case ExtraMarkType.Bomb:
                    // Direction.None means the call came from a bonus. No swap is animated, and
                    // the success check below is passed by the dir == Direction.None test instead.
                    if (dir != Direction.None)
                    {
                        if (isPortal)
                        {
                            // Portal swaps are not checked for legality here, so success is set
                            // before the animation.
                            swapSuccessful.Value = true;
                            yield return StartCoroutine(markAsSimple.PortalSwapOneSide(neighborAsSimple, dir, swapSpeed));
                        }
                        else
                        {
                            // SmoothOneSideSwap moves only the first mark halfway and hides it. It
                            // writes false when the logical swap is refused, which skips the whole
                            // combo.
                            yield return StartCoroutine(SmoothOneSideSwap(markAsSimple, dir, swapSuccessful));
                        }
                    }

                    if (swapSuccessful.Value || dir == Direction.None)
                    {
                        // Example: if the neighbor is a horizontal exploder of some type, each
                        // mark of that type that passes isApplyForRenriLiaBonus becomes a
                        // horizontal exploder. The true argument changes its sprite, and each
                        // converted mark joins the combination.
                        foreach (SimpleMark mark in level.markCollection.AllMarksOfType(neighborAsSimple.type, mark => mark.isApplyForRenriLiaBonus))
                        {
                            mark.SetExtraType(neighborAsSimple.extraType, true, false);
                            combination.Add(mark);
                        }

                        // The pause keeps the converted sprites on screen briefly before they
                        // detonate.
                        yield return WaitInstructions.WaitAfterExtraCombo;

                        // The temporary mark made by a bonus has type None and is not on the
                        // board, so it is kept out of the combination.
                        if (markAsSimple.type != SimpleMarkType.None)
                        {
                            markAsSimple.SetExtraType(ExtraMarkType.None, false, false);
                            combination.Add(markAsSimple);
                        }

                        // Each combo handler calls MarkAsAbleToMakeInvertSub and UseExtra before
                        // passing the combination to Processing. A custom combination makes
                        // Processing skip the swap and go straight to DeleteCustomCombination.
                        combination.MarkAsAbleToMakeInvertSub();
                        combination.UseExtra();

                        SoundSystem.instance.PlaySoundUnscaled(Sound.ExtraCombo);

                        yield return StartCoroutine(Processing(null, null, Direction.None, combination));
                    }
                    break;
                case ExtraMarkType.RenriLia:
                    // The achievement opens only for a double RenriLia made by the player, not for
                    // one made with the RenriLia bonus.
                    if (!byBonus)
                    {
                        AchievementsSystem.instance.OpenAchievement(AchievementType.ComboCA);
                    }
                    SoundSystem.instance.PlaySoundUnscaled(Sound.ExtraCombo);
                    // The effect is placed at the mark held in the swapingMarkAsSimple field, not
                    // at the markAsSimple parameter.
                    EffectManager.instance.ShowMarkEffect(swapingMarkAsSimple.thisTransform.position, MarkEffectType.SuperRenriLia);

                    // The filtered list is processed as the custom combination directly.
                    // needLightPSPlay flags each of its marks for the light effect.
                    var combinationAll = level.markCollection.AllMarks(mark => mark.isApplyForRenriLiaBonus);
                    foreach (SimpleMark mark in combinationAll)
                    {
                        mark.needLightPSPlay = true;
                    }

                    yield return StartCoroutine(Processing(null, null, Direction.None, combinationAll));
                    break;
            }
        }

        /// <summary>
        /// The first mark is a line exploder. Against another line exploder, the neighbor becomes a
        /// BothExploder. Against a BothExploder, the neighbor is widened along the first mark's
        /// axis. Against a bomb, the neighbor becomes a wide line along the first mark's axis.
        /// Against a RenriLia, every eligible mark of the first mark's type becomes a copy of its
        /// exploder.
        /// </summary>
        private IEnumerator ExtraComboVorH(SimpleMark markAsSimple, Direction dir, SimpleMark neighborAsSimple, bool isPortal = false)
        {
            var swapSuccessful = new Container<bool>(false);

            if (dir != Direction.None)
            {
                if (isPortal)
                {
                    swapSuccessful.Value = true;
                    yield return StartCoroutine(markAsSimple.PortalSwapOneSide(neighborAsSimple, dir, swapSpeed));
                }
                else
                {
                    yield return StartCoroutine(SmoothOneSideSwap(markAsSimple, dir, swapSuccessful));
                }
            }

            switch (neighborAsSimple.extraType)
            {
                case ExtraMarkType.VerticalExploder:
                case ExtraMarkType.HorizontalExploder:
                    if (swapSuccessful.Value || dir == Direction.None)
                    {
                        // The first mark loses its extra so that only the neighbor's upgraded
                        // effect fires. The first mark still joins the combination and is removed
                        // with it.
                        markAsSimple.SetExtraType(ExtraMarkType.None, false, false);
                        // This upgrade passes true, so it changes the sprite; the other upgrades
                        // in this method pass false.
                        neighborAsSimple.SetExtraType(ExtraMarkType.BothExploder, true, false);

                        yield return WaitInstructions.WaitAfterExtraCombo;

                        var combi = new Combination(new[] { neighborAsSimple });
                        combi.Add(markAsSimple);
                        combi.UseExtra();
                        combi.MarkAsAbleToMakeInvertSub();

                        SoundSystem.instance.PlaySoundUnscaled(Sound.ExtraCombo);
                        yield return StartCoroutine(Processing(null, null, Direction.None, combi));
                    }
                    break;
                case ExtraMarkType.BothExploder:
                    if (swapSuccessful.Value || dir == Direction.None)
                    {
                        Combination cmb = new Combination(new[] { neighborAsSimple });
                        // The axis comes from the first mark. Example: vertical plus BothExploder
                        // gives BothExploderWideV, and horizontal gives BothExploderWideH.
                        switch (markAsSimple.extraType)
                        {
                            case ExtraMarkType.VerticalExploder:
                                neighborAsSimple.SetExtraType(ExtraMarkType.BothExploderWideV, false, false);
                                break;
                            case ExtraMarkType.HorizontalExploder:
                                neighborAsSimple.SetExtraType(ExtraMarkType.BothExploderWideH, false, false);
                                break;
                        }
                        markAsSimple.SetExtraType(ExtraMarkType.None, false, false);
                        cmb.Add(markAsSimple);
                        cmb.UseExtra();
                        cmb.MarkAsAbleToMakeInvertSub();
                        SoundSystem.instance.PlaySoundUnscaled(Sound.ExtraCombo);
                        yield return StartCoroutine(Processing(null, null, Direction.None, cmb));
                    }
                    break;
                case ExtraMarkType.Bomb:
                    if (swapSuccessful.Value || dir == Direction.None)
                    {
                        Combination cmb = new Combination(new[] { neighborAsSimple });
                        switch (markAsSimple.extraType)
                        {
                            case ExtraMarkType.VerticalExploder:
                                // Again the first mark's axis decides. A vertical exploder meeting
                                // a bomb turns the bomb into VerticalExploderWide.
                                neighborAsSimple.SetExtraType(ExtraMarkType.VerticalExploderWide, false, false);
                                break;
                            case ExtraMarkType.HorizontalExploder:
                                neighborAsSimple.SetExtraType(ExtraMarkType.HorizontalExploderWide, false, false);
                                break;
                        }
                        markAsSimple.SetExtraType(ExtraMarkType.None, false, false);
                        cmb.Add(markAsSimple);
                        // The text effect plays before UseExtra, and the combination is then
                        // processed like the other branches.
                        effectManager.PlayTextEffect(TextEffectType.MeowMeowMeow);

                        cmb.UseExtra();
                        cmb.MarkAsAbleToMakeInvertSub();
                        SoundSystem.instance.PlaySoundUnscaled(Sound.ExtraCombo);

                        yield return StartCoroutine(Processing(null, null, Direction.None, cmb));
                    }
                    break;
                case ExtraMarkType.RenriLia:
                    if (swapSuccessful.Value || dir == Direction.None)
                    {
                        var combination = new Combination();
                        // Here the RenriLia neighbor is stripped, and the exploder's extra is
                        // copied onto every eligible mark of the exploder's own type.
                        neighborAsSimple.SetExtraType(ExtraMarkType.None, false, false);
                        foreach (SimpleMark mark in level.markCollection.AllMarksOfType(markAsSimple.type, mark => mark.isApplyForRenriLiaBonus))
                        {
                            mark.SetExtraType(markAsSimple.extraType, true, false);
                            combination.Add(mark);
                        }

                        yield return WaitInstructions.WaitAfterExtraCombo;

                        // The stripped RenriLia neighbor is added after the pause, so it is
                        // removed together with the converted marks.
                        combination.Add(neighborAsSimple);
                        combination.UseExtra();
                        combination.MarkAsAbleToMakeInvertSub();

                        SoundSystem.instance.PlaySoundUnscaled(Sound.ExtraCombo);
                        yield return StartCoroutine(Processing(null, null, Direction.None, combination));
                    }
                    break;
            }
        }

        /// <summary>
        /// The first mark is a bomb. A line-exploder neighbor becomes the wide line of its own
        /// axis, a BothExploder becomes BothExploderWide, a bomb becomes SuperBomb, and a RenriLia
        /// converts every mark of the bomb's type into bombs. Unlike the RenriLia and line-exploder
        /// handlers, Processing is started here without being awaited, so this coroutine ends as
        /// soon as Processing starts.
        /// </summary>
        private IEnumerator ExtraComboBomb(SimpleMark markAsSimple, Direction dir, SimpleMark neighborAsSimple, bool isPortal = false)
        {
            Container<bool> swapSuccessful = new Container<bool>(false);

            if (dir != Direction.None)
            {
                if (isPortal)
                {
                    swapSuccessful.Value = true;
                    yield return StartCoroutine(markAsSimple.PortalSwapOneSide(neighborAsSimple, dir, swapSpeed));
                }
                else
                {
                    yield return StartCoroutine(SmoothOneSideSwap(markAsSimple, dir, swapSuccessful));
                }
            }

            switch (neighborAsSimple.extraType)
            {
                case ExtraMarkType.VerticalExploder:
                case ExtraMarkType.HorizontalExploder:
                    if (swapSuccessful.Value || dir == Direction.None)
                    {
                        var cmb = new Combination(new[] { neighborAsSimple });
                        // This inner switch reads the neighbor's own extraType, so here the
                        // widened axis follows the neighbor, not the first mark.
                        switch (neighborAsSimple.extraType)
                        {
                            case ExtraMarkType.VerticalExploder:
                                neighborAsSimple.SetExtraType(ExtraMarkType.VerticalExploderWide, false, false);
                                break;
                            case ExtraMarkType.HorizontalExploder:
                                neighborAsSimple.SetExtraType(ExtraMarkType.HorizontalExploderWide, false, false);
                                break;
                        }

                        // Guards against the temporary bonus mark, whose type is None.
                        if (markAsSimple.type != SimpleMarkType.None)
                        {
                            markAsSimple.SetExtraType(ExtraMarkType.None, false, false);
                            cmb.Add(markAsSimple);
                        }
                        effectManager.PlayTextEffect(TextEffectType.MeowMeowMeow);
                        cmb.UseExtra();
                        cmb.MarkAsAbleToMakeInvertSub();
                        SoundSystem.instance.PlaySoundUnscaled(Sound.ExtraCombo);

                        StartCoroutine(Processing(null, null, Direction.None, cmb));
                    }
                    break;
                case ExtraMarkType.BothExploder:
                    if (swapSuccessful.Value || dir == Direction.None)
                    {
                        var cmb = new Combination(new[] { neighborAsSimple });
                        neighborAsSimple.SetExtraType(ExtraMarkType.BothExploderWide, false, false);
                        if (markAsSimple.type != SimpleMarkType.None)
                        {
                            markAsSimple.SetExtraType(ExtraMarkType.None, false, false);
                            cmb.Add(markAsSimple);
                        }
                        effectManager.PlayTextEffect(TextEffectType.HolyMeow);
                        cmb.UseExtra();
                        cmb.MarkAsAbleToMakeInvertSub();
                        SoundSystem.instance.PlaySoundUnscaled(Sound.ExtraCombo);

                        StartCoroutine(Processing(null, null, Direction.None, cmb));
                    }
                    break;
                case ExtraMarkType.Bomb:
                    if (swapSuccessful.Value || dir == Direction.None)
                    {
                        // The neighbor becomes a SuperBomb and is the only upgraded mark in the
                        // combination. The stripped bomb goes along only when it is a real board
                        // mark.
                        neighborAsSimple.SetExtraType(ExtraMarkType.SuperBomb, false, false);
                        var cmb = new Combination(new[] { neighborAsSimple });
                        if (markAsSimple.type != SimpleMarkType.None)
                        {
                            markAsSimple.SetExtraType(ExtraMarkType.None, false, false);
                            cmb.Add(markAsSimple);
                        }
                        effectManager.PlayTextEffect(TextEffectType.MeowTastic);

                        cmb.UseExtra();
                        cmb.MarkAsAbleToMakeInvertSub();
                        SoundSystem.instance.PlaySoundUnscaled(Sound.ExtraCombo);
                        // A scaled bomb sound plays on top of the unscaled combo sound.
                        SoundSystem.instance.PlaySound(Sound.Bomb);

                        StartCoroutine(Processing(null, null, Direction.None, cmb));
                    }
                    break;
                case ExtraMarkType.RenriLia:
                    if (swapSuccessful.Value || dir == Direction.None)
                    {
                        var combination = new Combination();
                        neighborAsSimple.SetExtraType(ExtraMarkType.None, false, false);
                        // Here every mark of the bomb's type is converted, with no
                        // isApplyForRenriLiaBonus filter. The line-exploder handler applies that
                        // filter in its RenriLia branch.
                        foreach (SimpleMark mark in level.markCollection.AllMarksOfType(markAsSimple.type))
                        {
                            mark.SetExtraType(markAsSimple.extraType, true, false);
                            combination.Add(mark);
                        }

                        yield return WaitInstructions.WaitAfterExtraCombo;

                        combination.Add(neighborAsSimple);
                        combination.UseExtra();
                        combination.MarkAsAbleToMakeInvertSub();

                        SoundSystem.instance.PlaySoundUnscaled(Sound.ExtraCombo);
                        StartCoroutine(Processing(null, null, Direction.None, combination));
                    }
                    break;
            }
        }

        /// <summary>
        /// The first mark is a BothExploder. A line neighbor becomes BothExploderWideV or
        /// BothExploderWideH by its own axis. A second BothExploder becomes SuperExploder, a bomb
        /// becomes BothExploderWide, and a RenriLia converts every mark of the BothExploder's type.
        /// As in ExtraComboBomb, Processing is started without being awaited.
        /// </summary>
        private IEnumerator ExtraComboVH(SimpleMark markAsSimple, Direction dir, SimpleMark neighborAsSimple, bool isPortal = false)
        {
            var swapSuccessful = new Container<bool>(false);

            if (dir != Direction.None)
            {
                if (isPortal)
                {
                    swapSuccessful.Value = true;
                    yield return StartCoroutine(markAsSimple.PortalSwapOneSide(neighborAsSimple, dir, swapSpeed));
                }
                else
                {
                    yield return StartCoroutine(SmoothOneSideSwap(markAsSimple, dir, swapSuccessful));
                }
            }

            switch (neighborAsSimple.extraType)
            {
                case ExtraMarkType.VerticalExploder:
                case ExtraMarkType.HorizontalExploder:
                    if (swapSuccessful.Value || dir == Direction.None)
                    {
                        Combination cmb = new Combination(new[] { neighborAsSimple });
                        // Example: a vertical neighbor becomes BothExploderWideV, chosen by the
                        // neighbor's axis as in ExtraComboBomb.
                        switch (neighborAsSimple.extraType)
                        {
                            case ExtraMarkType.VerticalExploder:
                                neighborAsSimple.SetExtraType(ExtraMarkType.BothExploderWideV, false, false);
                                break;
                            case ExtraMarkType.HorizontalExploder:
                                neighborAsSimple.SetExtraType(ExtraMarkType.BothExploderWideH, false, false);
                                break;
                        }
                        if (markAsSimple.type != SimpleMarkType.None)
                        {
                            markAsSimple.SetExtraType(ExtraMarkType.None, false, false);
                            cmb.Add(markAsSimple);
                        }
                        cmb.UseExtra();

                        cmb.MarkAsAbleToMakeInvertSub();
                        SoundSystem.instance.PlaySoundUnscaled(Sound.ExtraCombo);

                        StartCoroutine(Processing(null, null, Direction.None, cmb));
                    }
                    break;
                case ExtraMarkType.BothExploder:
                    if (swapSuccessful.Value || dir == Direction.None)
                    {
                        Combination cmb = new Combination(new[] { neighborAsSimple });
                        if (markAsSimple.type != SimpleMarkType.None)
                        {
                            markAsSimple.SetExtraType(ExtraMarkType.None, false, false);
                            cmb.Add(markAsSimple);
                        }
                        // The upgrade is set after the first mark is added. The combination
                        // already holds the neighbor object, so the new extra is seen when
                        // UseExtra runs.
                        neighborAsSimple.SetExtraType(ExtraMarkType.SuperExploder, false, false);
                        cmb.UseExtra();
                        cmb.MarkAsAbleToMakeInvertSub();
                        SoundSystem.instance.PlaySoundUnscaled(Sound.ExtraCombo);

                        StartCoroutine(Processing(null, null, Direction.None, cmb));
                    }
                    break;
                case ExtraMarkType.Bomb:
                    if (swapSuccessful.Value || dir == Direction.None)
                    {
                        Combination cmb = new Combination(new[] { neighborAsSimple });
                        // The result matches the bomb-plus-BothExploder branch of ExtraComboBomb,
                        // so the outcome does not depend on which of the two was dragged.
                        neighborAsSimple.SetExtraType(ExtraMarkType.BothExploderWide, false, false);
                        if (markAsSimple.type != SimpleMarkType.None)
                        {
                            markAsSimple.SetExtraType(ExtraMarkType.None, false, false);
                            cmb.Add(markAsSimple);
                        }
                        effectManager.PlayTextEffect(TextEffectType.HolyMeow);
                        cmb.UseExtra();
                        cmb.MarkAsAbleToMakeInvertSub();
                        SoundSystem.instance.PlaySoundUnscaled(Sound.ExtraCombo);

                        StartCoroutine(Processing(null, null, Direction.None, cmb));
                    }
                    break;
                case ExtraMarkType.RenriLia:
                    if (swapSuccessful.Value || dir == Direction.None)
                    {
                        var combination = new Combination();
                        neighborAsSimple.SetExtraType(ExtraMarkType.None, false, false);
                        // Every mark of the BothExploder's type is converted, with no eligibility
                        // filter, the same as the bomb version.
                        foreach (SimpleMark mark in level.markCollection.AllMarksOfType(markAsSimple.type))
                        {
                            mark.SetExtraType(markAsSimple.extraType, true, false);
                            combination.Add(mark);
                        }

                        yield return WaitInstructions.WaitAfterExtraCombo;

                        combination.Add(neighborAsSimple);
                        combination.UseExtra();
                        combination.MarkAsAbleToMakeInvertSub();
                        SoundSystem.instance.PlaySoundUnscaled(Sound.ExtraCombo);
                        StartCoroutine(Processing(null, null, Direction.None, combination));
                    }
                    break;
            }
        }

        /// <summary>
        /// Skips a null mark. The sprite stays unchanged unless changeSprite is passed as true.
        /// </summary>
        private void SetExtraAndAddToCombination(SimpleMark mark, ExtraMarkType extraType, Combination combination, bool changeSprite = false)
        {
            if (mark != null)
            {
                mark.SetExtraType(extraType, changeSprite, false);
                combination.Add(mark);
            }
        }

        /// <summary>
        /// Set by SetBonusMode. A tap released on a mark while this is not None goes to UseBonus,
        /// which resets it to None. A swipe while it is set only drops the touch and leaves the
        /// mode set.
        /// </summary>
        private BonusType bonusMode = BonusType.None;

        /// <summary>
        /// Processing turns this off through OffPlayable and does not turn it back on. A rejected
        /// swap restores it, and otherwise it stays false until OnPlayable is called.
        /// </summary>
        public bool isPlayable { get; private set; }
        /// <summary>
        /// True while a first mark is selected by tap and the next tap is awaited.
        /// </summary>
        public bool isTapPlayMode { get; private set; }
        public bool isMultiChoosingMode { get; private set; }


        /// <summary>
        /// Static, so it is shared by every instance. It is true for the whole run of Processing
        /// and blocks new touches from starting a swipe or a tap action.
        /// </summary>
        public static bool isProcessing;
        /// <summary>
        /// Set by the first swipe that gets past the dead zone, so each touch triggers at most one
        /// swap. It is cleared when the touch ends, and a release after a swap is then not treated
        /// as a tap.
        /// </summary>
        public bool SwapInProgress;


        /// <summary>
        /// Set on TouchPhase.Began from the physics hit under the finger. It is cleared after each
        /// release, after a swipe cancelled by a bonus, and when a touch starts off the marks.
        /// </summary>
        private GameObject swapingMark;
        private Vector3 lastMousePosition = Vector3.zero;
        private Vector2 touchStartPosition;
        /// <summary>
        /// The world-space start of the touch. Both the swipe and the release direction are
        /// measured from it.
        /// </summary>
        private Vector2 touchStartInWorld;
        private Collider2D hit;
        private Level level;
        private float swapSpeed;
        /// <summary>
        /// A distance below which DirectionMethods.Calculate yields Direction.None. It is read once
        /// from the common settings in Awake.
        /// </summary>
        private float swipeDeadZone;

        /// <summary>
        /// This value and interruptSwapLatency below are passed to the interrupted swap animations
        /// that play when a swap forms no combination.
        /// </summary>
        [SerializeField]
        private float interruptSwapDistance = 0.1f;
        [SerializeField]
        private float interruptSwapLatency = 0.1f;

        /// <summary>
        /// The mark selected by the first tap in tap-play mode. tapPlayModeSecondMark holds the
        /// second tap only briefly, until the swap starts.
        /// </summary>
        private SimpleMark tapPlayModeFirstMark;
        private SimpleMark tapPlayModeSecondMark;

        /// <summary>
        /// In whole-row mode each entry stands for a row, and the frames cover the whole row of
        /// that mark.
        /// </summary>
        private List<SimpleMark> chosenMarks = new List<SimpleMark>();
        private EffectManager effectManager;
        private Bar bar;
        private Camera mainCamera;
        private SimpleMark swapingMarkAsSimple;
        private Touch touch;
        private bool hasTouched;
        /// <summary>
        /// These mark-choose fields are filled by EnableMarkChooseMode and reset by
        /// DisableMarkChooseMode.
        /// </summary>
        private bool markChooseModeIsEnabled;
        private int markChooseCount;
        private bool markChooseModeOnlyAdjacentRows;
        private bool markChooseModeWholeRows;
        /// <summary>
        /// Consulted only when the adjacency rule is off; a null predicate accepts any mark.
        /// </summary>
        private Predicate<SimpleMark> markChooseModeMarkPredicate;

        /// <summary>
        /// Subscribes to level initialisation, where level and bar get filled. Swap speed and dead
        /// zone are cached once, so later changes to the settings are not picked up. Input is
        /// enabled from the start.
        /// </summary>
        private void Awake()
        {
            Level.OnLevelInitialized += OnLevelInitialized;
            swapSpeed = DataManager.instance.commonSettings.swapSpeed;
            swipeDeadZone = DataManager.instance.commonSettings.swipeDeadZone;
            effectManager = GetComponent<EffectManager>();
            mainCamera = Camera.main;
            OnPlayable();
        }

        /// <summary>
        /// Only the first touch is read, and each frame handles one phase. Escape pauses the game
        /// even while no touch is active.
        /// </summary>
        private void Update()
        {
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                Level.level.pauseMenu.PauseGame();
            }

            // Nothing is handled when there is no touch or while the level is paused.
            if (Input.touchCount <= 0 || Level.onPaused)
            {
                return;
            }

            touch = Input.touches[0];
            hasTouched = true;
            if (!hasTouched)
            {
                return;
            }

            switch (touch.phase)
            {
                case TouchPhase.Began:
                    // A touch that begins during processing or while play is disabled is ignored.
                    // swapingMark then keeps the null left by the previous release.
                    if (!isProcessing && isPlayable)
                    {
                        touchStartPosition = touch.position;
                        touchStartInWorld = mainCamera.ScreenToWorldPoint(touch.position);

                        // Only colliders on the mark layer count. A touch that starts on empty
                        // space leaves swapingMark null, and releasing it cancels any tap
                        // selection.
                        hit = Physics2D.OverlapPoint(touchStartInWorld, LayerMasks.markLayer);
                        if (hit != null)
                        {
                            swapingMark = hit.gameObject;
                            swapingMarkAsSimple = swapingMark.GetComponent<SimpleMark>();
                        }
                        else
                        {
                            swapingMark = null;
                            swapingMarkAsSimple = null;
                        }
                    }

                    break;

                case TouchPhase.Moved:
                    // In mark-choose mode swipes are ignored, and choices are made only on
                    // release.
                    if (markChooseModeIsEnabled)
                    {
                        break;
                    }
                    if (isProcessing || !isPlayable || ReferenceEquals(swapingMark, null))
                    {
                        break;
                    }

                    // Moved fires on every frame the finger moves. Until the finger leaves the
                    // dead zone the direction stays None and nothing happens.
                    Direction calculatedDirection = DirectionMethods.Calculate(touchStartInWorld, mainCamera.ScreenToWorldPoint(touch.position), swipeDeadZone);
                    if (calculatedDirection == Direction.None)
                    {
                        break;
                    }
                    // Any real swipe cancels a pending tap selection.
                    BreakTapPlayMode();

                    // A bonus awaiting its target cancels the swipe entirely, so the bonus can
                    // only be applied by a tap.
                    if (bonusMode != BonusType.None)
                    {
                        swapingMark = null;
                        swapingMarkAsSimple = null;
                        hasTouched = false;
                        break;
                    }

                    if (SwapInProgress)
                    {
                        break;
                    }
                    // Set before the target lookup, so later Moved frames of the same touch return
                    // at the check above even when no swap started.
                    SwapInProgress = true;

                    bool isPortal = false;
                    // A portal partner in that direction wins over the ordinary neighbor. The
                    // ordinary neighbor is only looked up when there is no portal.
                    SimpleMark targetMark = swapingMarkAsSimple.neighbors.GetMarkFromPortal(calculatedDirection);
                    if (!ReferenceEquals(targetMark, null))
                    {
                        isPortal = true;
                    }
                    else
                    {
                        targetMark = swapingMarkAsSimple.neighbors.FromDirection(calculatedDirection);
                    }
                    // A null target makes CheckSwapPossibilites return at once, and SwapInProgress
                    // stays true until release.
                    CheckSwapPossibilites(targetMark, calculatedDirection, isPortal);
                    break;

                case TouchPhase.Ended:
                    hasTouched = false;
                    // If a swap was started during this touch, or play is disabled, the release
                    // only resets state and is not treated as a tap.
                    if (SwapInProgress || !isPlayable)
                    {
                        SwapInProgress = false;
                        swapingMark = null;
                        swapingMarkAsSimple = null;
                        break;
                    }

                    // Reached when the touch began off the marks or was ignored on Began. The
                    // release then cancels tap selection.
                    if (swapingMark == null)
                    {
                        BreakTapPlayMode();
                        break;
                    }

                    // The release counts as a tap only when the finger ends inside the dead zone
                    // around its start point.
                    Direction releaseDirection = DirectionMethods.Calculate(touchStartInWorld, mainCamera.ScreenToWorldPoint(touch.position), swipeDeadZone);
                    if (releaseDirection == Direction.None)
                    {
                        // Priority is mark-choose mode first, then tap play when no bonus is
                        // pending, and the pending bonus last.
                        if (markChooseModeIsEnabled)
                        {
                            DoMarkChooseMode();
                        }
                        else if (bonusMode == BonusType.None)
                        {
                            // Chained marks cannot be selected or swapped by tapping.
                            if (!isProcessing && !swapingMarkAsSimple.isChained && isPlayable)
                            {
                                DoTapPlayMode();
                            }
                        }
                        else if (!isProcessing)
                        {
                            // The field is passed by reference, so UseBonus resets it to None.
                            UseBonus(ref bonusMode);
                        }
                    }

                    swapingMark = null;
                    swapingMarkAsSimple = null;

                    break;
            }
        }

        /// <summary>
        /// Toggles the tapped mark in or out of the chosen set. Whole-row mode compares the
        /// vertical distance to the first chosen mark. Example with rowSize 1: the threshold is
        /// 0.5, so a tap in the same row as the first choice (difference 0) deselects, and one a
        /// full row away (difference 1) is a new choice. With nothing chosen yet, the starting
        /// value 5 is compared instead.
        /// </summary>
        private void DoMarkChooseMode()
        {
            var difference = 5f;
            if (markChooseModeWholeRows && chosenMarks.Count > 0)
            {
                difference = Mathf.Abs(chosenMarks[0].thisTransform.position.y - swapingMarkAsSimple.thisTransform.position.y);
            }
            // The deselect branch plays a click, removes the frames and returns without adding
            // anything.
            if (chosenMarks.Contains(swapingMarkAsSimple) ||
                (markChooseModeWholeRows && difference < DataManager.instance.rowSize * 0.5f))
            {
                if (markChooseModeWholeRows)
                {
                    effectManager.HideColouredCellFrames(swapingMarkAsSimple.GetAllMarksFromRow());
                }
                else
                {
                    effectManager.HideColouredCellFrame(swapingMarkAsSimple);
                }
                SoundSystem.instance.PlaySound(Sound.Click);
                if (markChooseModeWholeRows)
                {
                    // In whole-row mode the first chosen entry is removed, whichever mark of the
                    // row was tapped.
                    chosenMarks.Remove(chosenMarks[0]);
                }
                else
                {
                    chosenMarks.Remove(swapingMarkAsSimple);
                }
                return;
            }
            // The adjacency rule replaces the predicate; when it is off, a null predicate allows
            // any mark.
            var choiceAllow = markChooseModeOnlyAdjacentRows
                ? chosenMarks.Count == 0 || swapingMarkAsSimple.AdjacentByRowTo(chosenMarks[0])
                : markChooseModeMarkPredicate == null || markChooseModeMarkPredicate(swapingMarkAsSimple);
            // A rejected choice plays the not-allowed sound and changes nothing.
            if (!choiceAllow)
            {
                SoundSystem.instance.PlaySoundUnscaled(Sound.NotAllow);
                return;
            }
            SoundSystem.instance.PlaySound(Sound.Click);
            chosenMarks.Add(swapingMarkAsSimple);
            if (markChooseModeWholeRows)
            {
                effectManager.ShowColouredCellFramesAtMarkPlaces(swapingMarkAsSimple.GetAllMarksFromRow());
            }
            else
            {
                effectManager.ShowColouredCellFrameAtMarkPlace(swapingMarkAsSimple);
            }
            // The session ends when the count reaches markChooseCount: the event fires, then the
            // mode resets. With markChooseCount 0 the count after an add is at least 1, so the
            // mode never ends by itself.
            if (chosenMarks.Count == markChooseCount)
            {
                if (OnMarksChosenInMarkChooseMode != null)
                {
                    OnMarksChosenInMarkChooseMode(chosenMarks);
                }
                DisableMarkChooseMode();
            }
        }

        /// <summary>
        /// Sends a swipe or tap pair to the right handler. A wall in that direction skips every
        /// special pairing and goes to the plain swap in Processing. A null target does nothing.
        /// </summary>
        private void CheckSwapPossibilites(SimpleMark neighborMarkFromDirection, Direction calculatedDirection, bool isPortal = false)
        {
            if (neighborMarkFromDirection == null)
            {
                return;
            }

            if (!swapingMarkAsSimple.ThereIsWall(calculatedDirection))
            {
                // Renrilia checks come first so that a renrilia paired with a plain mark never
                // reaches the extra+extra branch below.
                if (RenriLiaProcessing(neighborMarkFromDirection, calculatedDirection, isPortal))
                {
                    return;
                }

                // Two extras of any kind combine through UseExtraCombo, with the dragged mark as
                // the first mark.
                if (swapingMarkAsSimple.extraType != ExtraMarkType.None && neighborMarkFromDirection.extraType != ExtraMarkType.None)
                {
                    UseExtraCombo(swapingMarkAsSimple, calculatedDirection, neighborMarkFromDirection, false, isPortal);
                    return;
                }

                else if (swapingMarkAsSimple.isGrowing && neighborMarkFromDirection.isGrowing && swapingMarkAsSimple.TypeIsSame(neighborMarkFromDirection))
                {
                    // Two growing marks of the same type merge instead of swapping.
                    StartCoroutine(GrowMarkCoroutine(swapingMarkAsSimple, neighborMarkFromDirection, calculatedDirection,
                                                     isPortal));
                    return;
                }
            }

            // Default plain swap: no custom combination is given, so Processing animates the swap
            // and deletes whatever combinations it forms.
            StartCoroutine(Processing(swapingMarkAsSimple, neighborMarkFromDirection, calculatedDirection, null, false, isPortal));
        }

        /// <summary>
        /// Returns true only when it started UseRenriLia. That happens when exactly one of the two
        /// marks is a RenriLia, the other has no extra, and neither is a block type. Two extras
        /// return false and are handled as an extra combo.
        /// </summary>
        private bool RenriLiaProcessing(SimpleMark neighborMarkFromDirection, Direction calculatedDirection, bool isPortal)
        {
            if (swapingMarkAsSimple.extraType == ExtraMarkType.RenriLia && !swapingMarkAsSimple.isBlockType
                && neighborMarkFromDirection.extraType == ExtraMarkType.None && !neighborMarkFromDirection.isBlockType)
            {
                StartCoroutine(UseRenriLia(swapingMarkAsSimple, neighborMarkFromDirection, calculatedDirection, isPortal));
                return true;
            }
            if (neighborMarkFromDirection.extraType == ExtraMarkType.RenriLia && !neighborMarkFromDirection.isBlockType
                && swapingMarkAsSimple.extraType == ExtraMarkType.None && !swapingMarkAsSimple.isBlockType)
            {
                // When the renrilia is the target, the roles are swapped and the direction
                // inverted so that UseRenriLia always receives the angel first.
                StartCoroutine(UseRenriLia(neighborMarkFromDirection, swapingMarkAsSimple, DirectionMethods.Inverse(calculatedDirection), isPortal));
                return true;
            }
            return false;
        }

        /// <summary>
        /// With no selection, a tap on a bomb explodes it and a tap on an interactive mark selects
        /// it. With a selection, tapping the same mark deselects it. Tapping a neighbor or portal
        /// partner swaps the two. Tapping any other mark moves the selection there, or explodes it
        /// if it is a bomb.
        /// </summary>
        private void DoTapPlayMode()
        {
            // The bomb check comes before selection, so a bomb is never selected as the first mark
            // of a swap.
            bool chosenMarkIsBomb = swapingMarkAsSimple.extraType == ExtraMarkType.Bomb;
            if (!isTapPlayMode)
            {
                if (chosenMarkIsBomb)
                {
                    ExplodeChosenBomb();
                    return;
                }
                if (swapingMarkAsSimple.isInteractive)
                {
                    ChoiceMark(swapingMarkAsSimple);
                }
            }
            else
            {
                // A non-interactive mark is ignored and the selection stays.
                if (!swapingMarkAsSimple.isInteractive)
                {
                    return;
                }
                if (ReferenceEquals(swapingMarkAsSimple, tapPlayModeFirstMark))
                {
                    BreakTapPlayMode();
                    return;
                }
                var isPortalCompanion = false;
                if (!swapingMarkAsSimple.neighbors.isNeighborFor(tapPlayModeFirstMark))
                {
                    isPortalCompanion = swapingMarkAsSimple.neighbors.isPortalCompanion(tapPlayModeFirstMark);
                    if (!isPortalCompanion)
                    {
                        BreakTapPlayMode();
                        if (chosenMarkIsBomb)
                        {
                            ExplodeChosenBomb();
                            return;
                        }
                        ChoiceMark(swapingMarkAsSimple);
                        return;
                    }
                }
                // The first selected mark becomes the dragged mark and the second tap becomes the
                // target. CheckSwapPossibilites then reads the same fields a swipe would have set.
                tapPlayModeSecondMark = swapingMarkAsSimple;
                swapingMarkAsSimple = tapPlayModeFirstMark;
                swapingMark = tapPlayModeFirstMark.gameObject;

                // The direction is computed from the two world positions, with no dead-zone
                // argument.
                Direction calculatedDirection = DirectionMethods.Calculate(swapingMarkAsSimple.thisTransform.position, tapPlayModeSecondMark.thisTransform.position);

                if (isPortalCompanion)
                {
                    // For a portal partner, the direction derived from world positions is inverted
                    // before it is used as the swap direction.
                    calculatedDirection = DirectionMethods.Inverse(calculatedDirection);
                }
                CheckSwapPossibilites(tapPlayModeSecondMark, calculatedDirection, isPortalCompanion);
                // The selection and its frame are cleared right after the swap is dispatched,
                // whether or not the swap later succeeds.
                BreakTapPlayMode();
            }
        }

        private void ExplodeChosenBomb()
        {
            // The tapped bomb is exploded through ExplodeBomb with default arguments, so the step
            // counter is decremented.
            StartCoroutine(ExplodeBomb(swapingMarkAsSimple));
            if (DebugControlled.settings.enableLogEvents)
            {
                FirebaseSystem.instance.LogEvent(AnalyticsEventType.TapBombExplode, new OpenParameter(ParameterLevel, SerializeManager.levelIndex));
            }
        }

        private void ChoiceMark(SimpleMark choosenMark)
        {
            // Selection happens only when the effect manager reports that it showed the frame for
            // this mark.
            if (effectManager.ShowCellFrameAtMarkPlace(choosenMark))
            {
                SoundSystem.instance.PlaySound(Sound.Click);
                tapPlayModeFirstMark = choosenMark;
                isTapPlayMode = true;
            }
        }

        public void BreakTapPlayMode()
        {
            isTapPlayMode = false;
            tapPlayModeFirstMark = null;
            tapPlayModeSecondMark = null;
            effectManager.HideCellFrame();
        }

        /// <summary>
        /// Applies a bonus to a given mark without spending it. The local copy is passed by
        /// reference, so the bonusMode field is untouched.
        /// </summary>
        public void UseCustomBonus(BonusType bonusType, SimpleMark simpleMark)
        {
            UseBonus(ref bonusType, simpleMark, false);
        }

        /// <summary>
        /// The parameter shadows the field of the same name. When the target is not eligible, the
        /// mode is set to None before SpendBonus, so nothing is spent. Example: a Bomb bonus on an
        /// ineligible mark plays NotAllow and calls SpendBonus(BonusType.None).
        /// </summary>
        private void UseBonus(ref BonusType bonusMode, SimpleMark customMark = null, bool spendBonus = true)
        {
            if (customMark == null)
            {
                // With no explicit target, the mark under the released touch is used.
                customMark = swapingMarkAsSimple;
            }

            switch (bonusMode)
            {
                case BonusType.Bomb:
                    if (customMark.isApplyForBombBonus)
                    {
                        if (customMark.extraType == ExtraMarkType.None)
                        {
                            // A plain mark is turned into a bomb and exploded in bonus mode, so no
                            // step is spent.
                            StartCoroutine(ExplodeBomb(customMark, true, true));
                        }
                        else
                        {
                            // A mark that already has an extra is combined with a temporary bomb
                            // mark. Its type None keeps it off the board and out of the
                            // combination.
                            UseExtraCombo(new SimpleMark { type = SimpleMarkType.None, extraType = ExtraMarkType.Bomb }, Direction.None, customMark, true);
                        }
                    }
                    else
                    {
                        bonusMode = BonusType.None;
                        SoundSystem.instance.PlaySound(Sound.NotAllow);
                    }
                    break;
                case BonusType.RenriLia:
                    if (customMark.isApplyForRenriLiaBonus)
                    {
                        if (customMark.extraType == ExtraMarkType.None)
                        {
                            // A plain mark is made into a RenriLia and used alone. Direction.None
                            // means no partner is added.
                            StartCoroutine(UseRenriLia(customMark, null, Direction.None, false, true));
                        }
                        else
                        {
                            // The RenriLia bonus on an existing extra goes through
                            // ExtraComboRenriLia with a temporary RenriLia mark.
                            UseExtraCombo(new SimpleMark { type = SimpleMarkType.None, extraType = ExtraMarkType.RenriLia }, Direction.None, customMark, true);
                        }
                    }
                    else
                    {
                        bonusMode = BonusType.None;
                        SoundSystem.instance.PlaySound(Sound.NotAllow);
                    }
                    break;
                case BonusType.Paw:
                    if (customMark.isApplyForPawBonus)
                    {
                        // The paw is logged as an extra-bonus combo only when its target already
                        // carries an extra.
                        if (customMark.extraType != ExtraMarkType.None && DebugControlled.settings.enableLogEvents)
                        {
                            FirebaseSystem.instance.LogEvent(AnalyticsEventType.ExtraBonusCombo,
                                new CombineExtraParameter(
                                        SerializeManager.levelIndex,
                                        customMark.extraType,
                                        ExtraMarkType.None)
                                .ToArray());
                        }

                        // The paw explodes the target in bonus mode without turning it into a
                        // bomb.
                        StartCoroutine(ExplodeBomb(customMark, true, false));
                    }
                    else
                    {
                        bonusMode = BonusType.None;
                        SoundSystem.instance.PlaySound(Sound.NotAllow);
                    }
                    break;
                case BonusType.None:
                    break;
            }
            if (spendBonus)
            {
                // Spends the bonus that was actually applied; ineligible targets already set the
                // mode to None above.
                BonusManager.SpendBonus(bonusMode);
            }
            bonusMode = BonusType.None;
        }

        /// <summary>
        /// Fires the mark's current extra first. It then switches the extra to BothExploderAngled
        /// and calls UseExtra again, so both effects reach the combination. The custom combination
        /// makes Processing skip any swap.
        /// </summary>
        public IEnumerator UseAngledExploder(SimpleMark swapingMarkAsSimple)
        {
            var combination = new Combination(new[] { swapingMarkAsSimple });

            combination.UseExtra();

            swapingMarkAsSimple.extraType = ExtraMarkType.BothExploderAngled;
            combination.UseExtra();
            combination.MarkAsAbleToMakeInvertSub();

            SoundSystem.instance.PlaySound(Sound.TwoLinesExplode);
            yield return StartCoroutine(Processing(swapingMarkAsSimple, null, Direction.None, combination));
        }

        /// <summary>
        /// Explodes one mark. A chained mark skips both UseExtra calls. autoMakeBomb turns a plain
        /// mark into a bomb after its current extra has been used. level.StartMoveChecking runs
        /// once Processing has finished.
        /// </summary>
        public IEnumerator ExplodeBomb(SimpleMark swapingMarkAsSimple, bool bonusMode = false, bool autoMakeBomb = false)
        {
            Combination bombCombination = new Combination(new[] { swapingMarkAsSimple });
            if (!swapingMarkAsSimple.isChained)
            {
                bombCombination.UseExtra();
                if (autoMakeBomb)
                {
                    // Index 0 is the swapingMarkAsSimple argument itself, the only member of the
                    // combination.
                    bombCombination[0].extraType = ExtraMarkType.Bomb;
                    bombCombination.UseExtra();
                }
            }
            bombCombination.MarkAsAbleToMakeInvertSub();
            bool forcedMoveChecking = true;
            SoundSystem.instance.PlaySound(Sound.Bomb);
            yield return StartCoroutine(Processing(swapingMarkAsSimple, null, Direction.None, bombCombination, bonusMode));
            if (forcedMoveChecking)
            {
                level.StartMoveChecking();
            }
        }

        /// <summary>
        /// Uses a RenriLia. With a direction, the partner joins the combination; with
        /// Direction.None, as the bonus calls it, the mark is alone. In bonus mode the mark is
        /// given the RenriLia extra after its own extra is used. Processing gets a null other mark
        /// and a custom combination, so no swap is animated here.
        /// </summary>
        public IEnumerator UseRenriLia(SimpleMark swapingMarkAsSimple, SimpleMark neighborMarkFromDirection, Direction dir, bool isPortal = false, bool bonusMode = false)
        {
            Combination angelCombination;

            if (dir != Direction.None)
            {
                angelCombination = new Combination(new[] { swapingMarkAsSimple, neighborMarkFromDirection });
            }
            else
            {
                angelCombination = new Combination(new[] { swapingMarkAsSimple });
            }

            // As in ExplodeBomb, a chained mark skips both UseExtra calls and still goes into
            // Processing.
            if (!swapingMarkAsSimple.isChained)
            {
                angelCombination.UseExtra();
                if (bonusMode)
                {
                    angelCombination[0].extraType = ExtraMarkType.RenriLia;
                    angelCombination.UseExtra();
                }
            }

            angelCombination.MarkAsAbleToMakeInvertSub();
            SoundSystem.instance.PlaySound(Sound.Swipe);
            yield return StartCoroutine(Processing(swapingMarkAsSimple, null, Direction.None, angelCombination, bonusMode));
        }
        /// <summary>
        /// взрывает марки переданные
        /// </summary>
        public IEnumerator ExplodeMarks(List<SimpleMark> marks)
        {
            // Explodes the given marks as one custom combination. It shows a zip effect on each,
            // then plays the bomb sound and starts move checking after Processing. The Processing
            // path decrements the step counter.
            var combination = new Combination(marks.ToArray());
            combination.UseExtra();
            combination.MarkAsAbleToMakeInvertSub();
            for (int i = 0; i < combination.Length; i++)
            {
                EffectManager.instance.ShowMarkEffect(combination[i].thisTransform.position, MarkEffectType.ZipMark);
            }
            yield return StartCoroutine(Processing(null, null, Direction.None, combination));
            SoundSystem.instance.PlaySound(Sound.Bomb);
            level.StartMoveChecking();
        }

        /// <summary>
        /// Merges two growing marks. The dragged mark half-swaps onto the neighbor and always joins
        /// the combination. The neighbor's StartGrowing sets markIsReadyToDie by reference, and the
        /// neighbor is added only when that comes back true.
        /// </summary>
        private IEnumerator GrowMarkCoroutine(SimpleMark swapingMarkAsSimple, SimpleMark neighborAsSimple, Direction dir, bool isPortal = false)
        {
            var swapSuccessful = new Container<bool>(false);

            // A non-interactive dragged mark ends the coroutine before any sound or swap.
            if (!swapingMarkAsSimple.isInteractive)
            {
                yield break;
            }

            SoundSystem.instance.PlaySound(Sound.CakeConnect);

            if (dir != Direction.None)
            {
                if (isPortal)
                {
                    swapSuccessful.Value = true;
                    yield return StartCoroutine(swapingMarkAsSimple.PortalSwapOneSide(neighborAsSimple, dir, swapSpeed));
                }
                else
                {
                    yield return StartCoroutine(SmoothOneSideSwap(swapingMarkAsSimple, dir, swapSuccessful));
                }
            }
            // No UseExtra call is made here. The combination only carries the merged marks into
            // Processing.
            if (swapSuccessful.Value || dir == Direction.None)
            {
                var combination = new Combination(new[] { swapingMarkAsSimple });
                var markIsReadyToDie = false;
                
                neighborAsSimple.StartGrowing(swapingMarkAsSimple,ref markIsReadyToDie);
                if (markIsReadyToDie)
                {
                    combination.Add(neighborAsSimple);
                }
                combination.MarkAsAbleToMakeInvertSub();
                yield return StartCoroutine(Processing(null, null, Direction.None, combination));
            }
        }

        public void OffPlayable()
        {
            isPlayable = false;
        }

        public void OnPlayable()
        {
            isPlayable = true;
        }

        /// <summary>
        /// The next tap released on a mark applies this bonus through UseBonus.
        /// </summary>
        public void SetBonusMode(BonusType type)
        {
            bonusMode = type;
        }

        /// <summary>
        /// Starts a choose session and cancels any tap selection. onlyAdjacentRows replaces
        /// markPredicate rather than adding to it. chooseWholeRow makes each choice stand for the
        /// tapped mark's whole row.
        /// </summary>
        public void EnableMarkChooseMode(int markCount, bool onlyAdjacentRows = false, bool chooseWholeRow = false,
                                         Predicate<SimpleMark> markPredicate = null)
        {
            BreakTapPlayMode();
            markChooseModeIsEnabled = true;
            markChooseModeOnlyAdjacentRows = onlyAdjacentRows;
            markChooseModeWholeRows = chooseWholeRow;
            markChooseModeMarkPredicate = markPredicate;
            markChooseCount = markCount;
        }

        /// <summary>
        /// Resets every choose field and removes all coloured frames. It also nulls
        /// OnMarksChosenInMarkChooseMode, dropping every subscriber.
        /// </summary>
        public void DisableMarkChooseMode()
        {
            OnMarksChosenInMarkChooseMode = null;
            markChooseCount = 0;
            markChooseModeIsEnabled = false;
            markChooseModeOnlyAdjacentRows = false;
            markChooseModeWholeRows = false;
            chosenMarks.Clear();
            effectManager.HideAllColouredCellFrames();
        }

        /// <summary>
        /// Swaps a row with the row next to it in the given direction. A mark takes part only if it
        /// and its neighbor in that direction exist and are not static. SmoothSwap is started only
        /// on the first-row marks. Success is reported through successContainer.
        /// </summary>
        public IEnumerator SwitchRows(List<SimpleMark> allMarksFromFirstRow, Direction direction, Container<bool> successContainer)
        {
            var filteredMarksFromFirstRow = new List<SimpleMark>();
            var filteredMarksFromSecondRow = new List<SimpleMark>();
            foreach (var firstMark in allMarksFromFirstRow)
            {
                var secondMark = firstMark.neighbors.FromDirection(direction);
                if (!firstMark.isStatic && !ReferenceEquals(secondMark, null) && !secondMark.isStatic)
                {
                    filteredMarksFromFirstRow.Add(firstMark);
                    filteredMarksFromSecondRow.Add(secondMark);
                    EffectManager.instance.ShowMarkEffect(firstMark.thisTransform.position, MarkEffectType.SwapPlaces);
                    EffectManager.instance.ShowMarkEffect(secondMark.thisTransform.position, MarkEffectType.SwapPlaces);
                }
            }
            // With no movable pair the container is set to false and nothing animates.
            if (filteredMarksFromSecondRow.Count == 0 || filteredMarksFromFirstRow.Count == 0)
            {
                successContainer.Value = false;
                yield break;
            }
            SoundSystem.instance.PlaySoundUnscaled(Sound.TwoLinesSwipe);
            // This local shadows the swapSpeed field and uses the row swap speed from the common
            // settings.
            var swapSpeed = DataManager.instance.commonSettings.rowSwapSpeed;
            for (int i = 0; i < filteredMarksFromFirstRow.Count; i++)
            {
                // Only the last SmoothSwap is awaited. The earlier ones start in the same frame
                // and run alongside it.
                if (i == filteredMarksFromFirstRow.Count - 1)
                {
                    yield return StartCoroutine(filteredMarksFromFirstRow[i].SmoothSwap(direction, swapSpeed));
                }
                else
                {
                    StartCoroutine(filteredMarksFromFirstRow[i].SmoothSwap(direction, swapSpeed));
                }
            }
            successContainer.Value = true;
        }

        /// <summary>
        /// Runs a committed move. With no custom combination it animates the swap of the two marks,
        /// and if that succeeds it decrements a step and deletes the combinations found. With a
        /// custom combination it skips the swap and deletes exactly that combination. It returns at
        /// once when both the mark and the combination are null.
        /// </summary>
        public IEnumerator Processing(SimpleMark swapingMark, SimpleMark otherMark, Direction calculatedDirection, Combination customCombination = null,
            bool bonusMode = false, bool isPortal = false)
        {
            if (swapingMark == null && customCombination == null)
            {
                yield break;
            }
            // isProcessing blocks new touches until the end of this coroutine. isPlayable stays
            // false even after it ends.
            isProcessing = true;
            OffPlayable();
            var scoreContainer = new ScoreContainer();

            // Level physics are stopped for the swap and deletion and re-enabled afterwards.
            level.StopPhysics();
            if (customCombination == null)
            {
                Container<bool> swapSuccessful = new Container<bool>(false);
                yield return StartCoroutine(SmoothControlledSwap(swapingMark, otherMark, calculatedDirection,
                                                                 swapSuccessful, isPortal));

                // A failed swap skips the step decrement and the deletion. The empty score
                // container is still handed on below.
                if (swapSuccessful.Value)
                {
                    OnActionStuff(bonusMode);
                    yield return StartCoroutine(level.DeleteCombinations(scoreContainer));
                }
            }
            else
            {
                OnActionStuff(bonusMode);
                // The bar is passed so the custom deletion can use it.
                yield return StartCoroutine(level.DeleteCustomCombination(customCombination, scoreContainer, bar));
            }

            // The same score container feeds the score manager, the super cat ability and the
            // bar's visitors.
            level.scoreManager.UnfoldContainer(scoreContainer);
            level.superCatAbilityManager.FillAbility(scoreContainer);

            bar.FeedVisitors(scoreContainer);
            level.EnablePhysics();
            swapingMark = null;
            isProcessing = false;
        }

        /// <summary>
        /// Raises OnPlayerAction for every committed move. Bonus moves do not consume a step.
        /// </summary>
        private static void OnActionStuff(bool bonusMode)
        {
            InvokeOnPlayerAction();
            if (!bonusMode)
            {
                StepManager.Decrement();
            }
        }

        private void OnLevelInitialized(object sender)
        {
            // A sender that is not a Level makes the cast yield null.
            level = sender as Level;
            bar = GetComponent<Bar>();
        }

        /// <summary>
        /// Makes a trial swap and asks the level whether it forms any combination. The trial is
        /// undone in both branches, so the animation starts from the original layout. With no
        /// combination, an interrupted back-and-forth animation plays and play is re-enabled. With
        /// a combination, the marks are flagged hot and the full swap animation plays.
        /// </summary>
        private IEnumerator SmoothControlledSwap(SimpleMark simpleMark, SimpleMark otherMark, Direction calculatedDirection,
                                                 Container<bool> ref_success, bool isPortal = false)
        {
            // Swipes and taps pass the target explicitly; otherwise the neighbor in the swap
            // direction is used.
            if (ReferenceEquals(otherMark, null))
            {
                otherMark = simpleMark.neighbors.FromDirection(calculatedDirection);
            }
            bool canSwaped = simpleMark.Swap(otherMark, calculatedDirection, false, true);
            if (!canSwaped)
            {
                ref_success.Value = false;
                OnPlayable();
                SoundSystem.instance.PlaySound(Sound.NotAllow);
                yield break;
            }

            if (!level.CheckCombinations()) // если комбинаций не предвидится
            {
                // A rejected swap still raises OnPlayerAction but consumes no step.
                InvokeOnPlayerAction();
                ref_success.Value = false;
                simpleMark.Swap(otherMark, DirectionMethods.Inverse(calculatedDirection), false, false); //вернуть обратно

                SoundSystem.instance.PlaySound(Sound.NotAllow);

                if (isPortal)
                {
                    yield return StartCoroutine(simpleMark.PortalInterruptedSmoothSwap(otherMark, calculatedDirection, swapSpeed, interruptSwapDistance, interruptSwapLatency));
                }
                else
                {
                    yield return StartCoroutine(simpleMark.InterruptedSmoothSwap(otherMark, calculatedDirection, swapSpeed, interruptSwapDistance, interruptSwapLatency));
                }
                // Sprites are snapped back and all neighbor links rebuilt before OnStableState
                // fires.
                simpleMark.ResetSpritePosition();
                otherMark.ResetSpritePosition();

                level.SetAllNeighbors();
                if (OnStableState != null)
                {
                    OnStableState();
                }
                OnPlayable();
            }
            else
            {
                simpleMark.isSwaping = true;
                otherMark.isSwaping = true;
                ref_success.Value = true;
                simpleMark.Swap(otherMark, DirectionMethods.Inverse(calculatedDirection), false, false);
                // A plain mark is flagged isHot and a mark with an extra isExtraHot, so each
                // swapped mark gets exactly one of the two flags.
                simpleMark.isHot = simpleMark.extraType == ExtraMarkType.None;
                simpleMark.isExtraHot = simpleMark.extraType != ExtraMarkType.None;
                otherMark.isHot = otherMark.extraType == ExtraMarkType.None;
                otherMark.isExtraHot = otherMark.extraType != ExtraMarkType.None;

                if (isPortal)
                {
                    yield return StartCoroutine(simpleMark.PortalSwap(otherMark, calculatedDirection, swapSpeed));
                }
                else
                {
                    // The swipe sound plays only on the non-portal path.
                    SoundSystem.instance.PlaySound(Sound.Swipe);
                    yield return StartCoroutine(simpleMark.SmoothSwap(calculatedDirection, swapSpeed));
                }
                simpleMark.isSwaping = false;
                otherMark.isSwaping = false;
            }
        }

        /// <summary>
        /// Moves only the given mark halfway in the direction and then hides it. The extra-combo
        /// and growing coroutines use it. The trial Swap only tests that the move is allowed and is
        /// undone at once; no combination check is made.
        /// </summary>
        private IEnumerator SmoothOneSideSwap(SimpleMark simpleMark, Direction calculatedDirection, Container<bool> ref_success)
        {
            var canSwaped = simpleMark.Swap(calculatedDirection, false, false);
            if (!canSwaped)
            {
                ref_success.Value = false;
                OnPlayable();
                SoundSystem.instance.PlaySound(Sound.NotAllow);
                yield break;
            }

            simpleMark.isSwaping = true;
            ref_success.Value = true;
            SoundSystem.instance.PlaySound(Sound.Swipe);
            // Sorting order 0 is set before the half swap animation starts.
            simpleMark.spriteRenderer.sortingOrder = 0;
            simpleMark.Swap(DirectionMethods.Inverse(calculatedDirection), false, false);
            yield return StartCoroutine(simpleMark.SmoothHalfSwap(calculatedDirection, swapSpeed));
            // The sprite is hidden and its position reset after the half swap.
            simpleMark.spriteRenderer.enabled = false;
            simpleMark.ResetSpritePosition();
            simpleMark.isSwaping = false;
        }

        /// <summary>
        /// Возвращает успех\не успех действия
        /// </summary>
        /// <param name="mark"></param>
        /// <param name="calculatedDirection"></param>
        /// <returns></returns>
        private bool ControlledSwap(SimpleMark mark, Direction calculatedDirection)
        {
            var canSwaped = mark.Swap(calculatedDirection, false, false);
            if (!canSwaped)
            {
                OnPlayable();
                return false;
            }

            if (!level.CheckCombinations()) // если комбинаций не предвидится
            {
                mark.Swap(DirectionMethods.Inverse(calculatedDirection), false, false); //вернуть обратно
                level.SetAllNeighbors();
                OnPlayable();
                return false;
            }
            return true;
        }

        public static void InvokeOnPlayerAction()
        {
            if (OnPlayerAction != null)
            {
                OnPlayerAction();
            }
        }

        /// <summary>
        /// The static events outlive this instance, so two of them are cleared here.
        /// </summary>
        private void OnDestroy()
        {
            OnStableState = null;
            OnPlayerAction = null;
        }

        /// <summary>
        /// Swaps the positions of two marks by moving their transforms, with no Swap call and no
        /// neighbor rebuild. If either mark is static, it reports false and moves nothing.
        /// </summary>
        public IEnumerator SwitchMarks(SimpleMark markOne, SimpleMark markTwo, Container<bool> successContainer)
        {
            if (markOne.isStatic || markTwo.isStatic)
            {
                successContainer.Value = false;
                yield break;
            }

            EffectManager.instance.ShowMarkEffect(markOne.thisTransform.position, MarkEffectType.SwapPlaces);
            EffectManager.instance.ShowMarkEffect(markTwo.thisTransform.position, MarkEffectType.SwapPlaces);
            Vector2 tempPos = markOne.thisTransform.position;
            markOne.thisTransform.position = markTwo.thisTransform.position;
            markTwo.thisTransform.position = tempPos;
            successContainer.Value = true;
        }
    }
}
