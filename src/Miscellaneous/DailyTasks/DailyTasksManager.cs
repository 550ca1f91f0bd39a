using System;
using System.Collections.Generic;
using RenriLia.Data.Serializable;
using UnityEngine;

namespace RenriLia.Miscellaneous.DailyTasks
{
    using DailyReward = RenriLia.Miscellaneous.DailyReward.DailyReward;

    /// <summary>
    /// Persistent singleton that holds the day's three tasks (cat taps, collected stars, a level
    /// won at the first attempt), passes progress to them and readies the big prize once all of
    /// them are rewarded.
    /// </summary>
    [DisallowMultipleComponent]
    public class DailyTasksManager : MonoBehaviour
    {
        public static DailyTasksManager instance;

        [SerializeField] private DailyTaskSettings settings;

        public List<DailyTask> currentTasks;

        /// <summary>
        /// Raised when a task is rewarded and every current task then is.
        /// </summary>
        public Action OnAllTasksRewarded;

        private bool bigPrizeReadyToGive;

        /// <summary>
        /// Set when the last task is rewarded, cleared by ResetBigPrizeFlag once the prize is given.
        /// </summary>
        public bool BigPrizeReadyToGive
        {
            get { return bigPrizeReadyToGive; }
        }

        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
                DontDestroyOnLoad(gameObject);
                CreateTasks();
            }
            else
            {
                DestroyImmediate(gameObject);
            }
        }

        /// <summary>
        /// Each task reads its progress file (or starts a new one) and replaces progress left
        /// from another day.
        /// </summary>
        private void CreateTasks()
        {
            currentTasks = new List<DailyTask>
            {
                new CatTapDailyTask(settings.catTapAimCount, settings.catTapFishAward, settings.catTapFishAwardRandomBonus),
                new StarCollectDailyTask(settings.starCollectAimCount, settings.starCollectFishAward, settings.starCollectAwardRandomBonus),
                new FirstAttemptDailyTask(settings.firstAttemptFishAward, settings.firstAttemptAwardRandomBonus)
            };

            foreach (DailyTask task in currentTasks)
            {
                task.Initialize(OnTaskRewarded);
            }
        }

        /// <summary>
        /// Counts only stars above the level's best so far, so it must run before the level's
        /// history is saved.
        /// </summary>
        public void RegisterStars(int level, int stars)
        {
            foreach (DailyTask task in currentTasks)
            {
                if (task is StarCollectDailyTask && !task.isCompleted())
                {
                    task.RegisterProgress(level, stars);
                    // The star task does not check itself, so completion is checked after each add.
                    if (task.isCompleted())
                        task.Complete();
                }
            }
        }

        public void RegisterFirstAttempt()
        {
            foreach (DailyTask task in currentTasks)
            {
                // Completes on its first registration; later ones would complete it again.
                if (task is FirstAttemptDailyTask && !task.isCompleted())
                    task.RegisterProgress();
            }
        }

        public void RegisterCatTap(int id)
        {
            foreach (DailyTask task in currentTasks)
            {
                // The cat tap task ignores repeated ids and completes itself at its aim.
                if (task is CatTapDailyTask)
                    task.RegisterProgress(id);
            }
        }

        /// <summary>
        /// A copy of one of settings.bigPrizes picked at random, so each call may give another.
        /// </summary>
        public DailyReward GenerateRandomBigPrize()
        {
            return new DailyReward(settings.bigPrizes[UnityEngine.Random.Range(0, settings.bigPrizes.Length)]);
        }

        public void ResetBigPrizeFlag()
        {
            bigPrizeReadyToGive = false;
        }

        public void ClearCurrentTaskEvents()
        {
            foreach (DailyTask task in currentTasks)
            {
                if (task != null)
                    task.ClearTaskEvents();
            }
        }

        /// <summary>
        /// Tasks raise OnRewarded after saving their rewarded flag, so the task just rewarded
        /// counts here.
        /// </summary>
        private void OnTaskRewarded(DailyTask rewardedTask)
        {
            foreach (DailyTask task in currentTasks)
            {
                if (task != null && !task.IsRewarded())
                    return;
            }

            bigPrizeReadyToGive = true;
            OnAllTasksRewarded?.Invoke();
        }
    }
}
