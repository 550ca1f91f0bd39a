/*
 * A daily task that is completed by tapping aimCount distinct cats. Its progress is a
 * CatTapProgress written to disk after each change. RegisterProgress receives a cat id, and
 * RegisterCat records it and calls Complete once the count reaches aimCount. GetRewards marks the
 * task as rewarded before the base class plays its sound, logs and fires OnRewarded. Progress
 * belongs to the day it was created, and Recreate replaces it when the day changes.
 */
using RenriLia.Data;
using System;
using UnityEngine;
using Object = System.Object;
using Random = UnityEngine.Random;

namespace RenriLia.Miscellaneous.DailyTasks
{
    public class CatTapDailyTask : DailyTask
    {
        private CatTapProgress progress;
        public readonly int aimCount;

        public CatTapDailyTask(int aimCount, int awardFishCountMin, int awardRandomBonusCount, bool forceNew = false)
        {
            this.aimCount = aimCount;
            this.awardFishCountMin = awardFishCountMin;
            awardFishCount = awardFishCountMin;
            this.awardRandomBonusCount = awardRandomBonusCount;

            // With forceNew, fresh progress is used without reading the file. It is not written
            // until the next save.
            progress = forceNew ? new CatTapProgress() : CatTapProgress.ReadProgressFromJSON();
        }


        public override void Complete()
        {
            SaveProgress();
            base.Complete();
        }

        public override Miscellaneous.DailyReward.DailyReward[] GetRewards()
        {
            progress.isRewarded = true;
            SaveProgress();

            base.GetRewards();

            // Only the goldfish reward is returned. The fish-and-bonus array built by the base
            // class stays in receivedRewards.
            return new[]
            {
                new Miscellaneous.DailyReward.DailyReward(awardFishCount, Game.RewardType.Goldfish),
            };
        }

        public override bool isCompleted()
        {
            return progress.Length >= aimCount;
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
            progress = new CatTapProgress();
        }

        public int GetCountOfTappedCats()
        {
            return progress.Length;
        }

        private void RegisterCat(int id)
        {
            // Duplicate ids and taps after completion are ignored, so no cat counts twice and
            // Complete runs only once. Each new cat is saved at once, so a quit keeps it.
            if (!isCompleted() && progress.Add(id))
            {
                SaveProgress();
                CheckForComplete();
                MapReferences.instance.leftCat.Play();
            }
        }

        public override void RegisterProgress(Object[] args)
        {
            // args[0] must be a boxed int, or the unboxing cast throws.
            int id = (int) args[0];
            RegisterCat(id);
        }

        public override bool IsExpired()
        {
            // The task expires once the day-of-month stored at creation differs from today's.
            return progress.dateDay != DateTime.Today.Day;
        }

        private void CheckForComplete()
        {
            if (isCompleted())
            {
                Complete();
            }
        }
    }
}
