/*
 * Describes one reward as a kind, a bonus or helper-cat subtype and a count, and maps it to a
 * visual kind for display. Instances sit in the settings asset and are also built by tasks and
 * givers. The subtype fields are read only when the kind matches: bonusType for Bonus,
 * superCatType for SuperCatCard.
 */
using RenriLia.Game;
using System;
using UnityEngine;

namespace RenriLia.Miscellaneous.DailyReward
{
    [Serializable] // серилизация класса
    public class DailyReward //класс ежедневной награды
    {
        [Tooltip("Тип награды Рыбка, Бонус, холодильник, бесконечные жизни, восполнение жизней или карточка кота-помощника")]
        public RewardType rewardType; //тип награды(Рыбка, Бонус ...)

        [Tooltip("Тип бонуса в награде (если тип награды - Бонус)")]
        public BonusRewardType bonusType; //тип бонуса 

        [Tooltip("Тип кота-помощника (если тип награды - карточка кота-помощника)")]
        public SuperCatType superCatType; //тип кота-помошника

        public int count; //количество (если тип награждения - рыбка, карточки кота-помошника или бонус)

        /// <summary>
        /// Copies all four fields into a new object, so later changes to the copy leave the source
        /// untouched, such as an entry in the settings asset.
        /// </summary>
        public DailyReward(DailyReward cloneReward) //конструктор прототипа ежедневной награды
        {
            rewardType = cloneReward.rewardType;
            bonusType = cloneReward.bonusType;
            count = cloneReward.count;
            superCatType = cloneReward.superCatType;
        }

        /// <summary>
        /// Leaving out the subtypes gives None, which fits kinds such as Goldfish where they are
        /// not read.
        /// </summary>
        public DailyReward(int count, RewardType rewardType, BonusRewardType bonusType = BonusRewardType.None, SuperCatType superCatType = SuperCatType.None)
        {
            this.rewardType = rewardType;
            this.bonusType = bonusType;
            this.superCatType = superCatType;
            this.count = count;
        }

        /// <summary>
        /// Получение визуального типа награды (исользуется для визуализации)
        /// </summary>
        /// <returns>Визуальный тип награды</returns>
        public VisualRewardType GetVisualType()
        {
            // Fridge has no case here and falls through to None.
            switch (rewardType)
            {
                case RewardType.Bonus:
                    // Only the three single bonuses map to a visual kind. Combined kinds such as
                    // BombPaw, All and None break out and return None.
                    switch (bonusType)
                    {
                        case BonusRewardType.Bomb:
                            return VisualRewardType.Bomb;
                        case BonusRewardType.RenriLia:
                            return VisualRewardType.RenriLia;
                        case BonusRewardType.Paw:
                            return VisualRewardType.Paw;
                    }

                    break;
                case RewardType.Goldfish:
                    return VisualRewardType.GoldFish;
                case RewardType.SuperCatCard:
                    return VisualRewardType.SuperCatCard;
                case RewardType.InfiniteLifes:
                    return VisualRewardType.InfiniteLifes;
                case RewardType.RestoreLifes:
                    return VisualRewardType.LifesRestore;
            }

            return VisualRewardType.None;
        }
    }
}
