using System;
using RenriLia.Game;
using UnityEngine;

namespace RenriLia.Miscellaneous.Fridges
{
    using DailyReward = RenriLia.Miscellaneous.DailyReward.DailyReward;

    /// <summary>
    /// Persistent singleton that fills fridges from FridgeSettings and opens the fridge reward
    /// panel that shows and gives their contents.
    /// </summary>
    [DisallowMultipleComponent]
    public class FridgeSystem : MonoBehaviour
    {
        public static FridgeSystem instance;

        [SerializeField] private FridgeSettings settings;
        [SerializeField] private FridgeRewardPanel fridgeRewardPanel;

        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
                DontDestroyOnLoad(gameObject);
            }
            else
            {
                DestroyImmediate(gameObject);
            }
        }

        /// <summary>
        /// A new fridge each call: goldfish and each bonus type are rolled on their own; the
        /// settings hold no helper cat, so none is put in.
        /// </summary>
        public Fridge GetFridge()
        {
            int fishCount = Roll(settings.fishCountMin, settings.fishCountMax, settings.fishCountProbabilityFunction);
            int pawCount = Mathf.RoundToInt(RollBonus() * settings.pawBonusCountMultiplier);
            int bombCount = Mathf.RoundToInt(RollBonus() * settings.bombBonusCountMultiplier);
            int renriLiaCount = Mathf.RoundToInt(RollBonus() * settings.renriLiaBonusCountMultiplier);

            return new Fridge(fishCount, pawCount, bombCount, renriLiaCount, SuperCatType.None);
        }

        /// <summary>
        /// Opens the panel with its fridge animation; the rewards are given by its take button,
        /// which calls onTakeAction first.
        /// </summary>
        public void FridgeAnimationAndRewardPanel(DailyReward[] rewards, Action onTakeAction)
        {
            fridgeRewardPanel.Initialize(rewards, onTakeAction);
        }

        private int RollBonus()
        {
            return Roll(settings.bonusCountMin, settings.bonusCountMax, settings.bonusCountProbabilityFunction);
        }

        /// <summary>
        /// A uniform random value is passed through the curve and placed between min and max, so
        /// the curve shapes which counts come more often.
        /// </summary>
        private static int Roll(int min, int max, AnimationCurve probabilityFunction)
        {
            return Mathf.RoundToInt(Mathf.Lerp(min, max, probabilityFunction.Evaluate(UnityEngine.Random.value)));
        }
    }
}
