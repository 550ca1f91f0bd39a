/*
 * Editor asset listing the level indexes before which the rate-game panel is offered on returning
 * to the map; Contains does a linear search for one index.
 */
using UnityEngine;

namespace RenriLia.Data.Serializable
{
    [CreateAssetMenu(menuName = "Game Settings/RateGame Settings")]
    public class RateGameSettings : ScriptableObject
    {
        [Tooltip("Панель с предложением оценить игру будет показываться при выходе на карту перед указанными уровнями (сразу после прохождения предыдущего)")]
        public int[] levelIndexesForShowing;

        public bool Contains(int levelIndex)
        {
            for(int i = 0; i < levelIndexesForShowing.Length; i++)
            {
                if(levelIndexesForShowing[i] == levelIndex)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
