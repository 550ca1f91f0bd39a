using System;
using UnityEngine;

namespace RenriLia.Miscellaneous.DailyTasks
{
	public enum DailyTaskState
	{
		Active, 
		Completed,
		Rewarded,
	}

	public abstract class DailyTask
	{
		public int awardFishCount;
		public int awardFishCountMin;
		public int awardRandomBonusCount;

		protected DailyReward.DailyReward[] receivedRewards;
		public Action OnCompleted;

		/// <summary>
		/// Rewarded is reported only for completed tasks; a reward flag on an unfinished task still
		/// shows as Active.
		/// </summary>
		public DailyTaskState State => isCompleted() ? (IsRewarded() ? DailyTaskState.Rewarded : DailyTaskState.Completed) : DailyTaskState.Active;

		/// Маркер того, что все задания выполнены
		public virtual void Complete()
		{
			OnCompleted?.Invoke();
		}
		
		/// Метод получения награды за задание, также маркирует задание как полученное
		public virtual DailyReward.DailyReward[] GetRewards()
		{
			// Random.Range with ints excludes the upper bound, so the bonus is from 1 to
			// awardRandomBonusCount. A count of 0 or less always gives 1.
			receivedRewards = new DailyReward.DailyReward[]
			{
				new DailyReward.DailyReward(awardFishCount, Game.RewardType.Goldfish, Game.BonusRewardType.None,
					Game.SuperCatType.None),
				new DailyReward.DailyReward(UnityEngine.Random.Range(1, awardRandomBonusCount + 1), Game.RewardType.Bonus, Game.BonusRewardType.Random,
					Game.SuperCatType.None),
			}; 

			return receivedRewards;
		}

		/// <summary>
		/// Null until GetRewards has run on the base class.
		/// </summary>
		public DailyReward.DailyReward[] GetReceivedRewards()
		{
			return receivedRewards;
		}

		/// Метод, который вернет true, если задание считается выполненым. Можно будет вызывать если это задание действительно выполнено
		public abstract bool isCompleted();
		
		/// Возвращает флаг того, что наградой забрались (отдельно от выполнения здания)
		public abstract bool IsRewarded();

		/// Возвращает флаг того, что задание было отображено
		public abstract bool HasSeen();

		/// Метод для записи прогресса в JSON
		public abstract void SaveProgress();

		public abstract void SetHasSeen();

		protected abstract void Recreate();

		/// Метод, который стоит вызывать для регистрации данных (это могут быть уже собранные звезды, это мог быть факт экстренного перехода в сингловый уровень из мультиплеера), после каждого добавления прогресса нужно проверять выполнение
		public abstract void RegisterProgress(object[] args);
		
		/// <summary>
		/// Expired tasks are expected to be replaced with new ones.
		/// </summary>
		public abstract bool IsExpired();
	}
}
