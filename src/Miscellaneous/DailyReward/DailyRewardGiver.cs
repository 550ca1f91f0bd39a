/*
 * Turns a reward into game state. GiveReward dispatches on the reward kind to a private helper
 * that credits coins, bonuses, lives, helper-cat cards or a fridge, and each helper except the
 * fridge one can send the reward to the visualization system. On Start, and whenever
 * RecheckForPossibility is called, a reward that the daily system reports as ready is taken and
 * given without visualization. onNextFridgeTakeAction is a one-shot callback handed to the next
 * fridge panel. GetRandomBonusType picks one of three single bonus types for task rewards.
 */
using System;
using RenriLia.Game;
using RenriLia.Game.Bonuses;
using RenriLia.Game.Levels;
using RenriLia.Graphics.RewardVisualization;
using RenriLia.Miscellaneous.Fridges;
using RenriLia.Miscellaneous.SuperCats;
using RenriLia.Services;
using UnityEngine;

namespace RenriLia.Miscellaneous.DailyReward
{
    public class DailyRewardGiver : MonoBehaviour //класс, отвечающий за выдачу наград по старту уровня
    {
        /// <summary>
        /// Set by callers before a fridge reward is given. The next GiveFridge passes it on and
        /// resets it to null, so it reaches only one fridge panel.
        /// </summary>
        public static Action onNextFridgeTakeAction;

        private void Start()
        {
            RecheckForPossibility();
        }

        /// <summary>
        /// Выдача награды
        /// </summary>
        /// <param name="reward">Награда</param>
        /// <param name="visualize">Визуализировать выдачу</param>
        public static void GiveReward(DailyReward reward, bool visualize = false, bool wasBoughtWithRealCurrency = false)
        {
            // A kind outside these six cases grants nothing and shows nothing.
            switch (reward.rewardType)
            {
                case RewardType.Bonus:
                    GiveBonus(reward, visualize);
                    break;
                case RewardType.Goldfish:
                    // The real-currency flag matters only for goldfish and is passed straight to
                    // the coin manager.
                    GiveGoldFish(reward, visualize, wasBoughtWithRealCurrency);
                    break;
                case RewardType.Fridge:
                    GiveFridge(reward, visualize);
                    break;
                case RewardType.SuperCatCard:
                    GiveSuperCatCard(reward, visualize);
                    break;
                case RewardType.InfiniteLifes:
                    GiveInfiniteLifes(reward, visualize);
                    break;
                case RewardType.RestoreLifes:
                    GiveLifesRestore(reward, visualize);
                    break;
            }
        }
        
        private static void GiveLifesRestore(DailyReward reward, bool visualize)
        {
            // The count is not read. Lives are reset as a whole, and the count only travels to the
            // visualization.
            LifeController.ResetLifesStatic();
            if (visualize)
            {
                RewardVisualizationSystem.instance.Send(reward);
            }
        }

        private static void GiveInfiniteLifes(DailyReward reward, bool visualize)
        {
            // As with restoring, the count is not read. Only the infinite mode is switched on.
            LifeController.SetInfiniteMode(true);
            if (visualize)
            {
                RewardVisualizationSystem.instance.Send(reward);
            }
        }


        /// <summary>
        /// Выдать карточку кота-помощника
        /// </summary>
        /// <param name="reward">Информация о награде</param>
        /// <param name="visualize">Использовать визуализацию?</param>
        private static void GiveSuperCatCard(DailyReward reward, bool visualize)
        {
            // A superCatType of None asks for random existing cards instead of a fixed type. The
            // count goes to whichever call runs.
            if (reward.superCatType == SuperCatType.None)
            {
                SuperCatSystem.instance.AddRandomExistingCard(reward.count);
            }
            else
            {
                SuperCatSystem.instance.AddSuperCatCard(reward.superCatType, reward.count);
            }

            if (visualize)
            {
                RewardVisualizationSystem.instance.Send(reward);
            }
        }

        private static void GiveFridge(DailyReward reward, bool visualize)
        {
            // The reward's count and the visualize flag are not read. The items granted come from
            // the current fridge and are handed to the fridge panel.
            var boughtRewards = FridgeSystem.instance.GetFridge().GetRewards();

            FridgeSystem.instance.FridgeAnimationAndRewardPanel(boughtRewards, onNextFridgeTakeAction);
            
            // Clearing it after the hand-off keeps a later fridge from reusing the same callback.
            onNextFridgeTakeAction = null;
        }

        /// <summary>
        /// Выдача нескольких наград
        /// </summary>
        /// <param name="rewards">Массив наград, которые нужно выдать</param>
        /// <param name="visualize">Визуализировать выдачу</param>
        public static void GiveRewards(DailyReward[] rewards, bool visualize)
        {
            // Each reward is given without its own visualization. When visualize is set, the whole
            // array is sent in one call afterwards.
            foreach (var reward in rewards)
            {
                GiveReward(reward);
            }

            if (visualize)
            {
                RewardVisualizationSystem.instance.Send(rewards);
            }
        }

        /// <summary>
        /// Выдача бонуса
        /// </summary>
        /// <param name="reward">Информация о награде</param>
        /// <param name="visualize">Использовать визуализацию?</param>
        private static void GiveBonus(DailyReward reward, bool visualize)
        {
            // Combined kinds add the count to each of their two types, so BombPaw with count 2
            // gives 2 bombs and 2 paws. All is passed on as a single call. None adds nothing but
            // is still visualized if asked.
            switch (reward.bonusType)
            {
                case BonusRewardType.Bomb:
                    BonusManager.Add(BonusType.Bomb, reward.count);
                    break;
                case BonusRewardType.RenriLia:
                    BonusManager.Add(BonusType.RenriLia, reward.count);
                    break;
                case BonusRewardType.Paw:
                    BonusManager.Add(BonusType.Paw, reward.count);
                    break;
                case BonusRewardType.BombPaw:
                    BonusManager.Add(BonusType.Bomb,reward.count);
                    BonusManager.Add(BonusType.Paw,reward.count);
                    break;
                case BonusRewardType.BombAngel:
                    BonusManager.Add(BonusType.Bomb,reward.count);
                    BonusManager.Add(BonusType.RenriLia,reward.count);
                    break;
                case BonusRewardType.PawAngel:
                    BonusManager.Add(BonusType.Paw,reward.count);
                    BonusManager.Add(BonusType.RenriLia,reward.count);
                    break;
                case BonusRewardType.All:
                    BonusManager.Add(BonusType.All,reward.count);
                    break;
            }

            if (visualize)
            {
                RewardVisualizationSystem.instance.Send(reward);
            }
        }

        /// <summary>
        /// Выдача золотых рыбок
        /// </summary>
        /// <param name="reward">Награда</param>
        /// <param name="visualize">Визуализировать выдачу</param>
        private static void GiveGoldFish(DailyReward reward, bool visualize, bool wasBoughtWithRealCurrency = false)
        {
            CoinsManager.Add(reward.count, wasBoughtWithRealCurrency);
            if (visualize)
            {
                RewardVisualizationSystem.instance.Send(reward);
            }
        }

        /// <summary>
        /// Проверка на возможность забрать награду
        /// </summary>
        public static void RecheckForPossibility()
        {
            // The ready check guards the take call, so nothing is taken or given when no reward is
            // ready.
            if (DailyRewardSystem.instance.RewardIsReady)
            {
                DailyReward reward = DailyRewardSystem.instance.TakeReadyRewardInfo();
                GiveReward(reward);
            }
        }

        /// <summary>
        /// Получение случайного типа бонуса
        /// </summary>
        /// <returns>Случайный тип бонуса</returns>
        public static BonusRewardType GetRandomBonusType()
        {
            // An int Range excludes its upper bound, so it returns 0, 1 or 2, and each of the
            // three bonus types comes up equally often.
            switch (UnityEngine.Random.Range(0, 3))
            {
                case 0:
                    return BonusRewardType.Paw;
                case 1:
                    return BonusRewardType.Bomb;
                case 2:
                    return BonusRewardType.RenriLia;
            }

            return BonusRewardType.None;
        }
    }
}
