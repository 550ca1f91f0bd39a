using System;
using RenriLia.Debug;
using RenriLia.Game;
using RenriLia.Services;
using RenriLia.Services.AnalyticsParameters;
using RenriLia.Sounds;
using UnityEngine.UI;
using Object = System.Object;

namespace RenriLia.Miscellaneous.DailyTasks
{
    public class DailyTask //базовый класс ежедневного задания
    {
        public int awardFishCountMin;
        public int awardFishCount;
        public int awardRandomBonusCount;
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
        
        public virtual void Complete()
        {
            SoundSystem.instance.PlaySoundUnscaled(Sound.DailyTaskComplete);

            if (DebugControlled.settings.enableLogEvents)
                FirebaseSystem.instance.LogEvent(AnalyticsEventType.DailyTaskCompleted, new DailyTaskTypeParameter(this).AsParameter());
            OnCompleted?.Invoke();
        }

        public virtual bool isCompleted()
        {
            throw new NotImplementedException();
        }

        public virtual void SaveProgress()
        {
            throw new NotImplementedException();
        }

        public virtual Miscellaneous.DailyReward.DailyReward[]      GetRewards()
        {
            SoundSystem.instance.PlaySoundUnscaled(Sound.RewardTake);

            if (DebugControlled.settings.enableLogEvents)
                FirebaseSystem.instance.LogEvent(AnalyticsEventType.DailyTaskRewarded, new DailyTaskTypeParameter(this).AsParameter());

            if (DebugControlled.settings.enableAppMetricaEvents)
                AppMetricaAnalyticsSystem.instance.SendDailyTaskRewardAppMetricaEvent();

            OnRewarded?.Invoke(this);

            // The base returns null; subclasses build the array after calling it for its sound and
            // events.
            return null;
        }

        public virtual bool IsRewarded()
        {
            throw new NotImplementedException();
        }

        public virtual bool HasSeen()
        {
            throw new NotImplementedException();
        }

        public void ClearTaskEvents()
        {
            // Only OnCompleted is cleared; OnRewarded handlers stay subscribed.
            OnCompleted = null;
        }

        public virtual void SetHasSeen()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Просрочена ли награда
        /// </summary>
        /// <returns></returns>
        public virtual bool IsExpired()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Регистрация обновления прогресса
        /// </summary>
        /// <param name="args">Аргументы</param>
        public virtual void RegisterProgress(params object[] args)
        {
            throw new NotImplementedException();
        }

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

        protected virtual void Recreate()
        {
            throw new NotImplementedException();
        }
    }
}
