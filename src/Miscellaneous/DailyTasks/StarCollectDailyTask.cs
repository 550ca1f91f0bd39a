/*
 * Implements a daily task that counts stars gained across levels until aimCount is reached,
 * storing the count in a JSON progress file. RegisterProgress passes each level result to the
 * progress record, which adds only the improvement over the saved level history and saves itself.
 * Completion, the rewarded flag and the seen flag are all read from that record.
 */
using System;
using RenriLia.Miscellaneous.DailyReward;

namespace RenriLia.Miscellaneous.DailyTasks
{
	public class StarCollectDailyTask : DailyTask
	{
		StarCollectProgress progress;

		public readonly int aimCount;

		public StarCollectDailyTask(int aimCount, int awardFishCountMin, int awardRandomBonusCount, bool forceNew = false)
		{
			this.aimCount = aimCount;

			this.awardFishCountMin = awardFishCountMin;
			this.awardFishCount = awardFishCountMin;
			this.awardRandomBonusCount = awardRandomBonusCount;

			// Unlike the first-attempt task, a forced new record is not written until something
			// saves it.
			progress = forceNew ? new StarCollectProgress() : StarCollectProgress.ReadProgressFromJSON();
		}

		public override void Complete()
		{
			SaveProgress();
			base.Complete();
		}

		public override DailyReward.DailyReward[] GetRewards()
		{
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
			// Example: aim 10 with 7 stars gained is incomplete, and 10 or more is complete.
			return progress.length >= aimCount;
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
			progress = new StarCollectProgress();
		}

		public override void RegisterProgress(object[] args)
		{
			// Expects args[0] to be the level id and args[1] the star count, both boxed ints; any
			// other type throws on unboxing.
			int levelId = (int)args[0];
			int starCount = (int)args[1];

			// Does not call Complete; completion is found later by checking the count against the
			// aim.
			progress.Add(levelId, starCount);
		}
		
		public override bool IsExpired()
		{
			// A record with no stars gained and never seen counts as expired even on the same day,
			// as does one from another day of the month.
			return (progress.length == 0 && !progress.hasSeen) || progress.dateDay != DateTime.Today.Day;
		}

		public int GetGotCount()
		{
			return progress.length;
		}
	}
}
