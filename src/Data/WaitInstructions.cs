/*
 * Caches WaitForSeconds objects so that coroutines can yield the same instance repeatedly instead
 * of creating a new one for each wait. Most of them are readonly with fixed durations.
 * WaitFlyRenriLiaAnimation and the last three fields can be reassigned, and the last three are
 * null until some code sets them. AutoPlayer, for example, assigns WaitLatencyBetweenSteps when a
 * level initializes.
 */
using UnityEngine;

namespace RenriLia.Data
{
    public static class WaitInstructions
    {
        public static readonly WaitForSeconds WaitPingPongAnimate = new WaitForSeconds(0.51f);
        public static readonly WaitForSeconds WaitFeedAnimation = new WaitForSeconds(1f);
        public static readonly WaitForSeconds WaitLeaveAnimation = new WaitForSeconds(1.9f);
        public static readonly WaitForSeconds WaitInitAnimation = new WaitForSeconds(0.75f);
        /// <summary>
        /// Not readonly, so other code can replace this wait with a different duration.
        /// </summary>
        public static  WaitForSeconds WaitFlyRenriLiaAnimation = new WaitForSeconds(3.01f);
        public static readonly WaitForSeconds WaitAfterExtraGive = new WaitForSeconds(0.5f);
        public static readonly WaitForSeconds WaitFridgeEffectToRetypeTime = new WaitForSeconds(0.83f);
        public static readonly WaitForSeconds WaitFridgeEffectToHideFridge = new WaitForSeconds(1.66f);
        public static readonly WaitForSeconds WaitTextEffect = new WaitForSeconds(1.17f);
        public static readonly WaitForSeconds WaitHidenFlyFoodFly = new WaitForSeconds(0.5f);
        public static readonly WaitForSeconds WaitAfterExtraCombo = new WaitForSeconds(0.5f);

        public static readonly WaitForSeconds WaitDefeatPanelLifeCounterInit = new WaitForSeconds(0.25f);
        /// <summary>
        /// Same 0.05 s duration as WaitOneTwentyOfSecond, kept as a separate instance.
        /// </summary>
        public static readonly WaitForSeconds WaitBetweenFlyingAwardCreate = new WaitForSeconds(0.05f);
        public static readonly WaitForSeconds WaitOneSecond = new WaitForSeconds(1f);
        public static readonly WaitForSeconds WaitOneTwentyOfSecond = new WaitForSeconds(0.05f);
        public static readonly WaitForSeconds WaitOneTenthOfSecond = new WaitForSeconds(0.1f);
        /// <summary>
        /// Lasts 0.025 s, that is 1/40 of a second.
        /// </summary>
        public static readonly WaitForSeconds WaitOneFourthyOfSecond = new WaitForSeconds(0.025f);
        /// <summary>
        /// These three have no initializer and stay null until assigned elsewhere.
        /// </summary>
        public static WaitForSeconds WaitDieAnimation;
        public static WaitForSeconds WaitLatencyBetweenSteps;
        public static WaitForSeconds WaitForChecking;

    }
}
