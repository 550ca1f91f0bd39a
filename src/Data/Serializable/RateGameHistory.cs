using UnityEngine;
using System.Collections.Generic;
using System.IO;

namespace RenriLia.Data.Serializable
{
    /// <summary>
    /// Stores the level indexes where the rating prompt was already shown. The data is persisted to
    /// RateGameHistory.json.
    /// </summary>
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
            List<int> list = new List<int>(wasShownOn);
            return list.Contains(index);
        }

        /// <summary>
        /// Does not check for duplicates, and writes the file after every addition.
        /// </summary>
        public void AddAndSave(int index)
        {
            List<int> list = new List<int>(wasShownOn);
            list.Add(index);

            wasShownOn = list.ToArray();

            SaveToJSON();
        }

        public void SaveToJSON()
        {
            File.WriteAllText(Application.persistentDataPath + "/RateGameHistory.json", JsonUtility.ToJson(this, true));
        }
    }
}
