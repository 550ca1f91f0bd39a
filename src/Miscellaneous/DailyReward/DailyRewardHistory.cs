using System;
using System.IO;
using UnityEngine;

namespace RenriLia.Miscellaneous.DailyReward
{
    [Serializable]
    public class DailyRewardHistory
    {
        /// <summary>
        /// -1 means no reward has been claimed yet.
        /// </summary>
        public int lastId = -1; //последний ID награды, которая была получена ранее
        public string lastRewardDateTime; //время последней награды

        public bool isRewarded; //Была ли собрана награда

        public DailyRewardHistory()
        {

            // Dates are stored as short date strings, whose format depends on the device culture.
            lastRewardDateTime = DateTime.Today.ToShortDateString();
        }

        public void SaveToJSON() //отправка в JSON файл 
        {
            string json = JsonUtility.ToJson(this, true);
            File.WriteAllText(Application.persistentDataPath + "/DailyRewardHistory.json", json);
        }
        /// <summary>
        /// Установить параметры
        /// </summary>
        /// <param name="newId">Новый ID</param>
        /// <param name="rewardDateTime">Время награды</param>
        /// <param name="isRewarded">Была ли награда</param>
        public void Set(int newId, DateTime rewardDateTime, bool isRewarded)
        {
            // Set saves at once, so each call writes the file.
            lastId = newId;
            lastRewardDateTime = rewardDateTime.ToShortDateString();
            this.isRewarded = isRewarded;
            SaveToJSON();
        }
    }
}
