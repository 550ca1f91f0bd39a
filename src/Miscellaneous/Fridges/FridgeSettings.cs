/*
 * Designer asset with the ranges for rolling fridge contents. It holds a fish min and max with a
 * probability curve over that span, and one shared bonus min and max with its own curve. Each
 * bonus type then has a multiplier in [0, 1] that scales the shared rolled value down to that
 * type's count.
 */
using UnityEngine;
using System;
using RenriLia.Game;
using RenriLia.Miscellaneous.DailyReward;
using NaughtyAttributes;

namespace RenriLia.Miscellaneous.Fridges
{
    [CreateAssetMenu(menuName = "Game Settings/Fridge Settings")]
    public class FridgeSettings : ScriptableObject
    {
        [Tooltip("Минимальное количество выдаваемых рыбок")]public int fishCountMin;
        [Tooltip("Максимальное количество выдаваемых рыбок")]public int fishCountMax;
        [Tooltip("Распределение вероятности между минимумом и максимумом")]public AnimationCurve fishCountProbabilityFunction;

        [Tooltip("Минимальное количество выдаваемых бонусов (для каждого типа)")]public int bonusCountMin;
        [Tooltip("Максимальное количество выдаваемых бонусов (для каждого типа)")]public int bonusCountMax;
        [Tooltip("Распределение вероятности между минимумом и максимумом")]public AnimationCurve bonusCountProbabilityFunction;
        /// <summary>
        /// The Range attribute only limits the inspector slider, so a value set from code or a
        /// text-edited asset can fall outside 0 to 1.
        /// </summary>
        [Tooltip("Множитель отражающий кол-во получаемого бонуса-лапки относительно полученного значения между мин. и макс.")][Range(0,1)]public float pawBonusCountMultiplier;
        [Tooltip("Множитель отражающий кол-во получаемого бонуса-бомбы относительно полученного значения между мин. и макс.")][Range(0, 1)]public float bombBonusCountMultiplier;
        [Tooltip("Множитель отражающий кол-во получаемого бонуса-кота ангела относительно полученного значения между мин. и макс.")][Range(0, 1)]public float renriLiaBonusCountMultiplier;
    }
}
