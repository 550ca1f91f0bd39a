/*
 * Serializable counters of how often the first three bonus types have been used. The counters are
 * written to BonusHistory.json after each increment.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;

namespace RenriLia.Game.Bonuses
{
    [Serializable]
    public class BonusHistory
    {
        /// <summary>
        /// Indexed by the integer value of BonusType, with three slots.
        /// </summary>
        public int[] UseBonusCounters;

        public BonusHistory()
        {
            UseBonusCounters = new int[3];
        }

        public void SaveToJSON()
        {
            File.WriteAllText(Application.persistentDataPath + "/BonusHistory.json", JsonUtility.ToJson(this, true));
        }

        public void IncreaseBonusTypeCount(BonusType type)
        {
            // Enum values above 2 are ignored, so they never index past the three counters.
            if ((int) type > 2) return;
            UseBonusCounters[(int) type]++;
            SaveToJSON();
        }

        /// <summary>
        /// Returns "None" until some counter reaches 10. On a tie, IndexOf picks the lowest index,
        /// so [12, 12, 3] names the type with value 0.
        /// </summary>
        public string GetLargerCountBonusName()
        {
            int max = UseBonusCounters.Max();
            if (max < 10) return "None";
            int index = UseBonusCounters.ToList().IndexOf(UseBonusCounters.Max());
            return ((BonusType) index).ToString();
        }
    }
}
