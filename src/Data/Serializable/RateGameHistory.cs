/*
 * Records the level indexes at which the rate-game prompt was shown and stores them in
 * RateGameHistory.json under the persistent data path. WasShownOn checks membership.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

namespace RenriLia.Data.Serializable
{
    [System.Serializable]
    public class RateGameHistory
    {
        public int[] wasShownOn;

        public RateGameHistory()
        {
            wasShownOn = new int[0];
        }

        public bool WasShownOn (int index)
        {
            return new List<int>(wasShownOn).Contains(index);
        }

        /// <summary>
        /// Appends even when the index is already present, and writes the file at once.
        /// </summary>
        public void AddAndSave(int index)
        {
            List<int> shownOnList = new List<int>(wasShownOn);
            shownOnList.Add(index);

            wasShownOn = shownOnList.ToArray();

            SaveToJSON();
        }

        public void SaveToJSON()
        {
            File.WriteAllText(Application.persistentDataPath + "/RateGameHistory.json", JsonUtility.ToJson(this, true));
        }
    }
}
