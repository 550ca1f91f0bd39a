/*
 * Groups game-wide tuning values into one serializable class. The field initializers are only the
 * defaults, and any value stored in serialized data replaces them on load. It is a plain class
 * rather than an asset, so it lives inside whatever object serializes it. The two regions split
 * final mode values from general mechanic tuning. Nothing in the class reads, checks or clamps any
 * value, so ranges and units are set by the code that uses them.
 */
using System;
using UnityEngine;

namespace RenriLia.Data.Serializable
{
    [Serializable]
    public class CommonSettings
    {
        public bool blockSleep;
        public int NumberOfTryBeforeRegenerate = 30;
        /// <summary>
        /// Separate from the timeScale field in DebugSettings, which also defaults to 1; nothing
        /// here ties the two together.
        /// </summary>
        public float DefaultTimeScale = 1;
        public int GoldFishPresentOnAllStars = 100;
        
        #region Final mode settings
        public int scorePointsPerStep = 30;
        public int stepsWithoutFoodToSadCat = 5;
        public int stepsPerExtraInFinalMode = 1;
        public int secondsPerExtraInFinalMode = 5;
        public int maxExtraPerGivingInFinalMode = 10;
        #endregion

        #region Game mechanic settings
        public int lifesMaximum = 5;
        public float comboScoreMultiplier = 0.2f;
        public float almostDoneCompletitionValue = 0.9f;
        public int almostDoneFoodLeftCount = 3;
        public int maxFlyingMealsPerVisitor = 5;
        public float flyingFoodForwardSpeed = 9f;
        public float flyingFoodDeviationForceP1 = 4.5f;
        public float flyingFoodDeviationForceP2 = 3.5f;
        public float flyingFoodStepSize = 0.15f;
        public float flyingFoodForwardSpeedDelta = 2f;
        public float TimeBetweenCheckingForFallingMarks = .2f;
        public float isMovingThreshold = 0.03f;
        public float isNoMovingThreshold = 0.001f;
        public float waitTimeForMarkDie = .15f;
        public float swapSpeed = 6f;
        public float slideSpeed = 10.8f;
        public float rowSwapSpeed = 4f;
        public float adivceSwapDistance = 0.08f;
        public float adviceSwapLatency = 0.05f;
        public int timeToAdvice = 5;
        public int LengthNoMovingRegistration = 10;
        public int LengthFallingRegistration = 1;
        public float ExtraExpandMultiplier = 1.3f;
        public int RenriLiaMiltiplierCost = 4;
        public float ControlTypeProbability = 0.66f;
        public int MaxLivesOfExtraMark = 3;
        public float maxTranslationSpeed = 0.12f;
        public float MarkChecksPeriod = .01f;
        public int FodderLifesCount = 3;
        public int countPerFodder = 3;
        public int boxLifesCount = 2;
        public float beatHeightMultiplier = 2.55f;
        public float bubbleFlyingSpeed = 4f;
        public float platformSpeed = 1.5f;
        public int timeMarkIncrementValueInSeconds = 5;
        public float swipeDeadZone = 2f;

        /// <summary>
        /// Separate from LevelSettings.DefaultNumSteps, which has the same default of 30; changing
        /// one leaves the other as it is.
        /// </summary>
        public int DefaultSimpleMarkCost = 10;
        public int DefaultExtraSimpleMarkCost = 30;
        public int DefaultNumSteps = 30;

        public float flyingRewardAwaitTimeBeforeFly = 1.05f;
        public float flyingRewardPositionDeviation = 1;
        public int maximumFlyingRewardCount = 5;
        public float flyingBonusForwardSpeed = 0.9f;
        public float flyingBonusStepSize = 0.9f;
        #endregion
    }
}
