/*
 * Holds one fridge's contents: a goldfish count, counts for three bonus types and an optional
 * super cat. All are fixed in the constructor. They are read through the getters or turned into a
 * DailyReward array for the reward giver.
 */
using System.Collections.Generic;
using UnityEngine;
using RenriLia.Game;
using RenriLia.Miscellaneous.DailyReward;
using System;

namespace RenriLia.Miscellaneous.Fridges
{
    using DailyReward = RenriLia.Miscellaneous.DailyReward.DailyReward;

    public class Fridge
    {
        readonly int fishCount;
        readonly int pawCount;
        readonly int bombCount;
        readonly int renriLiaCount;
        readonly SuperCatType superCatType;

        public Fridge(int fishCount, int pawCount, int bombCount, int renriLiaCount, SuperCatType superCatType)
        {
            this.fishCount = fishCount;
            this.pawCount = pawCount;
            this.bombCount = bombCount;
            this.renriLiaCount = renriLiaCount;
            this.superCatType = superCatType;
        }

        public int GetFishCount()
        {
            return fishCount;
        }
        /// <summary>
        /// Only Bomb, RenriLia and Paw are valid; any other bonus type throws.
        /// </summary>
        public int GetBonusCount(BonusType type)
        {
            switch (type)
            {
                case BonusType.Bomb: return bombCount;
                case BonusType.RenriLia: return renriLiaCount;
                case BonusType.Paw:
                    return pawCount;
            }
            throw new Exception("Не подходящий тип бонуса!");
        }

        /// <summary>
        /// Builds the payout list in a fixed order: the super cat card (unless None), then goldfish
        /// (always added, even at zero), then paw, bomb and RenriLia, each only when positive. For
        /// example, fish 50, paw 2, bomb 0, renriLia 1 and None give Goldfish 50, Paw 2, RenriLia
        /// 1. The list never has more than five entries.
        /// </summary>
        public DailyReward[] GetRewards()
        {
            List<DailyReward> rewards = new List<DailyReward>();
            if (superCatType != SuperCatType.None)
                rewards.Add(new DailyReward(1, RewardType.SuperCatCard, BonusRewardType.None, superCatType));
            rewards.Add(new DailyReward(fishCount, RewardType.Goldfish));
            if (pawCount > 0)
                rewards.Add(new DailyReward(pawCount, RewardType.Bonus, bonusType: BonusRewardType.Paw));
            if (bombCount > 0)
                rewards.Add(new DailyReward(bombCount, RewardType.Bonus, bonusType: BonusRewardType.Bomb));
            if (renriLiaCount > 0)
                rewards.Add(new DailyReward(renriLiaCount, RewardType.Bonus, bonusType: BonusRewardType.RenriLia));
            return rewards.ToArray();
        }
    }
}
