using System;
using RenriLia.Debug;
using RenriLia.Game;
using RenriLia.Services;
using static RenriLia.Services.AnalyticsParameters;
using RenriLia.Sounds;
using UnityEngine.UI;
using Object = System.Object;

namespace RenriLia.Miscellaneous.DailyTasks
{
    public abstract class DailyTask //базовый класс ежедневного задания
    {
        public int awardFishCountMin;
        public int awardFishCount;
        public int awardRandomBonusCount;

        protected Miscellaneous.DailyReward.DailyReward[] receivedRewards;
        public Action OnCompleted;
        public Action<DailyTask> OnRewarded;
        
        public DailyTaskState State
        {
            get
            {
                // Later checks take priority: a task both completed and rewarded reports Rewarded.
                DailyTaskState state = DailyTaskState.Active;
                if (isCompleted()) state = DailyTaskState.Completed;
                if (IsRewarded()) state = DailyTaskState.Rewarded;
                // Expiry resets progress but the state computed from the old progress is still
                // returned this time.
                if (IsExpired()) Recreate();
                
                return state;
            }
        }
        
        /// Маркер того, что все задания выполнены
        public virtual void Complete()
        {
            SoundSystem.instance.PlaySoundUnscaled(Sound.DailyTaskComplete);

            if (DebugControlled.settings.enableLogEvents)
                FirebaseSystem.instance.LogEvent(AnalyticsEventType.DailyTaskCompleted, new DailyTaskTypeParameter(this).AsParameter());
            OnCompleted?.Invoke();
        }

        /// Метод, который вернет true, если задание считается выполненым. Можно будет вызывать если это задание действительно выполнено
        public abstract bool isCompleted();

        /// Метод для записи прогресса в JSON
        public abstract void SaveProgress();

        /// Метод получения награды за задание, также маркирует задание как полученное
        public virtual Miscellaneous.DailyReward.DailyReward[]      GetRewards()
        {
            SoundSystem.instance.PlaySoundUnscaled(Sound.RewardTake);

            if (DebugControlled.settings.enableLogEvents)
                FirebaseSystem.instance.LogEvent(AnalyticsEventType.DailyTaskRewarded, new DailyTaskTypeParameter(this).AsParameter());

            if (DebugControlled.settings.enableAppMetricaEvents)
                AppMetricaAnalyticsSystem.instance.SendDailyTaskRewardAppMetricaEvent();

            OnRewarded?.Invoke(this);

            // Random.Range with ints excludes the upper bound, so the bonus is from 1 to
            // awardRandomBonusCount. A count of 0 or less always gives 1. Subclasses call this
            // for its sound, events and receivedRewards, then return their own array.
            receivedRewards = new Miscellaneous.DailyReward.DailyReward[]
            {
                new Miscellaneous.DailyReward.DailyReward(awardFishCount, RewardType.Goldfish, BonusRewardType.None,
                    SuperCatType.None),
                new Miscellaneous.DailyReward.DailyReward(UnityEngine.Random.Range(1, awardRandomBonusCount + 1), RewardType.Bonus, Miscellaneous.DailyReward.DailyRewardGiver.GetRandomBonusType(),
                    SuperCatType.None),
            };

            return receivedRewards;
        }

        /// <summary>
        /// Null until GetRewards has run on the base class.
        /// </summary>
        public Miscellaneous.DailyReward.DailyReward[] GetReceivedRewards()
        {
            return receivedRewards;
        }

        /// Возвращает флаг того, что наградой забрались (отдельно от выполнения здания)
        public abstract bool IsRewarded();

        /// Возвращает флаг того, что задание было отображено
        public abstract bool HasSeen();

        public void ClearTaskEvents()
        {
            // Only OnCompleted is cleared; OnRewarded handlers stay subscribed.
            OnCompleted = null;
        }

        public abstract void SetHasSeen();

        /// <summary>
        /// Просрочена ли награда. Expired tasks are expected to be replaced with new ones.
        /// </summary>
        /// <returns></returns>
        public abstract bool IsExpired();

        /// <summary>
        /// Регистрация обновления прогресса (это могут быть уже собранные звезды, это мог быть факт экстренного перехода в сингловый уровень из мультиплеера), после каждого добавления прогресса нужно проверять выполнение
        /// </summary>
        /// <param name="args">Аргументы</param>
        public abstract void RegisterProgress(params object[] args);

        /// <summary>
        /// Иницилизация
        /// </summary>
        public void Initialize(Action<DailyTask> onTaskRewarded)
        {
            if (IsExpired())
                Recreate();

            // += adds a handler each call, so repeated Initialize calls reward handlers more than
            // once.
            OnRewarded += onTaskRewarded;

            // Everything below only logs analytics, so it is skipped when logging is off.
            if (!DebugControlled.settings.enableLogEvents)
                return;

            if (!isCompleted())
                 FirebaseSystem.instance.LogEvent(AnalyticsEventType.LastDailyTaskWasntCompleted, new DailyTaskTypeParameter(this).AsParameter());
            if (!HasSeen())
                FirebaseSystem.instance.LogEvent(AnalyticsEventType.LastDailyTaskWasntSeen);
        }

        protected abstract void Recreate();
    }
}
