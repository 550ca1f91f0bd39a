using System;
using RenriLia.Data;
using UnityEngine;

namespace RenriLia.Miscellaneous.DailyReward
{
    /// <summary>
    /// Persistent singleton for the daily reward calendar: one reward a day, taken in the order of
    /// settings.dailyRewards and starting over after the last one. Its state is the
    /// DailyRewardHistory file, read through Configurations on every call.
    /// </summary>
    [DisallowMultipleComponent]
    public class DailyRewardSystem : MonoBehaviour
    {
        public static DailyRewardSystem instance;

        public DailyRewardSettings settings;

        /// <summary>
        /// The day button the take panel points at; its view is set up again once a reward is
        /// taken, so it stops being interactive.
        /// </summary>
        [HideInInspector] public DailyRewardButton rewardButton;

        /// <summary>
        /// A reward was taken but not given yet (its giving was cut short); DailyRewardGiver gives
        /// it on its Start.
        /// </summary>
        public bool RewardIsReady
        {
            get
            {
                DailyRewardHistory history = GetHistory();
                return history.lastId >= 0 && !history.isRewarded;
            }
        }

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
        /// Marks the reward taken last as given and returns a copy of it for the caller to give.
        /// Only valid while RewardIsReady.
        /// </summary>
        public DailyReward TakeReadyRewardInfo()
        {
            DailyRewardHistory history = GetHistory();
            // The date is kept, so the next reward still comes on the day after it was taken.
            history.Set(history.lastId, GetLastRewardDate(history), true);
            return new DailyReward(settings.dailyRewards[history.lastId]);
        }

        /// <summary>
        /// Only the reward after the last taken one, and only on a later day than it was taken
        /// (the first reward at once).
        /// </summary>
        public bool ThisRewardCanBeTaken(int id)
        {
            DailyRewardHistory history = GetHistory();
            return id == GetNextRewardID(history) && NewDayHasCome(history);
        }

        /// <summary>
        /// -1 while no reward has been taken.
        /// </summary>
        public int GetLastRewardID()
        {
            return GetHistory().lastId;
        }

        /// <summary>
        /// Takes and gives the next reward if it can be taken today; otherwise does nothing, so a
        /// second call on the same day gives nothing.
        /// </summary>
        /// <param name="visualize">Визуализировать выдачу</param>
        public void GetNextReward(bool visualize)
        {
            DailyRewardHistory history = GetHistory();
            if (!NewDayHasCome(history))
                return;

            int nextId = GetNextRewardID(history);

            // Saved as taken before it is given and as given after, so a reward whose giving is
            // cut short stays ready for DailyRewardGiver.
            history.Set(nextId, DateTime.Now, false);
            DailyRewardGiver.GiveReward(new DailyReward(settings.dailyRewards[nextId]), visualize);
            history.Set(nextId, DateTime.Now, true);

            if (rewardButton != null)
                rewardButton.Initialize();
        }

        /// <summary>
        /// True when the reward taken last has been given and the next one is not due yet, so
        /// there is nothing left to double today.
        /// </summary>
        public bool LastRewardWasGiven()
        {
            DailyRewardHistory history = GetHistory();
            return history.isRewarded && !NewDayHasCome(history);
        }

        private DailyRewardHistory GetHistory()
        {
            // No file means no reward was ever taken; the new history is saved with the first one.
            DailyRewardHistory history = Configurations.GetDailyRewardHistory();
            return history ?? new DailyRewardHistory();
        }

        /// <summary>
        /// After the last reward of the array the calendar starts again from the first.
        /// </summary>
        private int GetNextRewardID(DailyRewardHistory history)
        {
            int nextId = history.lastId + 1;
            return nextId < settings.dailyRewards.Length ? nextId : 0;
        }

        private bool NewDayHasCome(DailyRewardHistory history)
        {
            return history.lastId < 0 || GetLastRewardDate(history) < DateTime.Today;
        }

        /// <summary>
        /// The date is a short date string of the device culture; one that cannot be read counts as
        /// long ago.
        /// </summary>
        private DateTime GetLastRewardDate(DailyRewardHistory history)
        {
            DateTime date;
            return DateTime.TryParse(history.lastRewardDateTime, out date) ? date.Date : DateTime.MinValue;
        }
    }
}
