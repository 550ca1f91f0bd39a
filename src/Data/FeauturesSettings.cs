/*
 * Designer-made asset, created from the Game Settings menu, holding four level ids. Per their
 * tooltips, each level must be open before bonus boosters, fridges, helper cats or the
 * first-attempt daily task unlock.
 */
using UnityEngine;

namespace RenriLia.Data
{
    [CreateAssetMenu(menuName = "Game Settings/Feautures Settings")]
    public class FeauturesSettings : ScriptableObject
    {
        [Tooltip("Этот уровень должен быть открыт чтобы разблокировались бонусы-бустеры")]
        public int levelIdBonusesOpened;
        [Tooltip("Этот уровень должен быть открыт чтобы разблокировались холодильники")]
        public int levelIdFridgesOpened;
        [Tooltip("Этот уровень должен быть открыт чтобы разблокировались коты-помощники")]
        public int levelIdSuperCatsOpened;
        [Tooltip("Этот уровень должен быть открыт чтобы разблокировалось ежедневное задание на прохождение уровня с первой попытки")]
        public int levelIdFirstAttemptDailyTaskOpened;
    }
}
