/*
 * Implements a daily task that is finished by a single recorded event, with its state kept in a
 * JSON progress file. The constructor either starts a fresh record and saves it, or loads the
 * stored one. RegisterProgress marks the task done and completes it, and GetRewards marks it
 * rewarded and returns one goldfish reward. Each change of state is written to disk straight away.
 */
using System;
using RenriLia.Miscellaneous.DailyReward;
using UnityEngine;

namespace RenriLia.Miscellaneous.DailyTasks
{
	public class FirstAttemptDailyTask : DailyTask
	{

		FirstAttemptProgress progress;

		public FirstAttemptDailyTask(int awardFishCountMin, int awardRandomBonusCount, bool forceNew = false)
		{
			this.awardFishCountMin = awardFishCountMin;
			// The actual award starts at the minimum.
			this.awardFishCount = awardFishCountMin;
			this.awardRandomBonusCount = awardRandomBonusCount;

			if (forceNew)
			{
				progress = new FirstAttemptProgress();
				progress.SaveToJSON();
			}
			else
			{
				// Loading creates and saves a fresh record when no file exists yet.
				progress = FirstAttemptProgress.ReadProgressFromJSON();
			}
		}

		public override void Complete()
		{
			SaveProgress();
			base.Complete();
		}

		public override DailyReward.DailyReward[] GetRewards()
		{
			// Setting and saving the flag before returning means the reward counts as taken even
			// if granting it later fails.
			progress.isRewarded = true;
			SaveProgress();
			base.GetRewards();
			
			return new DailyReward.DailyReward[]
			{
				new DailyReward.DailyReward(awardFishCount, Game.RewardType.Goldfish, Game.BonusRewardType.None,
					Game.SuperCatType.None)
			};
		}

		public override bool isCompleted ()
		{
			return progress.wasDone;
		}

		public override bool IsRewarded()
		{
			return progress.isRewarded;
		}

		public override bool HasSeen()
		{
			return progress.hasSeen;
		}

		public override void SaveProgress()
		{
			progress.SaveToJSON();
		}

		public override void SetHasSeen()
		{
			progress.hasSeen = true;
			SaveProgress();
		}

		protected override void Recreate()
		{
			// Replaces the record in memory only; nothing is saved until the next SaveProgress.
			progress = new FirstAttemptProgress();
		}
		
		public override void RegisterProgress(object[] args)
		{
			// The arguments are ignored: any single registration completes the task.
			progress.wasDone = true;
			Complete();
		}
		
		public override bool IsExpired()
		{
			// Only the day of the month is compared, so a record from the 5th matches the 5th of
			// any month.
			return progress.dateDay != DateTime.Today.Day;
		}
	}
}
