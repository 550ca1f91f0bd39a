/*
 * Holds cat-tap task progress: the distinct ids of tapped cats, the rewarded and seen flags, and
 * the creation day. It is kept in a single JSON file under persistentDataPath.
 * ReadProgressFromJSON loads that file, or creates and saves fresh progress when the file is
 * missing, so the file exists after the first read.
 */
using System;
using System.IO;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Object = System.Object;

namespace RenriLia.Miscellaneous.DailyTasks
{
    [Serializable]
    public class CatTapProgress : DailyTaskProgress
    {
        public int[] tappedCatsId; //Массив кликнутых котов

        /// <summary>
        /// Конструктор
        /// </summary>
        public CatTapProgress()
        {
            tappedCatsId = new int[] { };
            isRewarded = false;
            hasSeen = false;
            dateDay = DateTime.Today.Day;
        }

        /// <summary>
        /// Длина массива кликнутых котов
        /// </summary>
        public int Length
        {
            // Counts the ids added through Add, which skips repeats.
            get => tappedCatsId.Length;
        }

        /// <summary>
        /// Добавить кота
        /// </summary>
        /// <param name="id">ID кота</param>
        /// <returns>true - если кота не было. false - если кот уже был кликнут</returns>
        public bool Add(int id)
        {
            // The array is rebuilt through a List so that the serialized int[] field holds the new
            // id. For example, with [4,7], Add(7) returns false and leaves the array as it is,
            // while Add(9) gives [4,7,9] and returns true.
            if (!tappedCatsId.Contains(id))
            {
                List<int> catIds = new List<int>(tappedCatsId);
                catIds.Add(id);
                tappedCatsId = catIds.ToArray();
                return true;
            }

            return false;
        }

        public void SaveToJSON() //отправка в JSON файл
        {
            string json = JsonUtility.ToJson(this, true);
            File.WriteAllText(Application.persistentDataPath + "/CatTapDailyTaskProgress.json", json);
        }

        public static CatTapProgress ReadProgressFromJSON()
        {
            string path = Application.persistentDataPath + "/CatTapDailyTaskProgress.json";
            string json = null;
            if (File.Exists(path)) //если файл существует, то считываем
            {
                json = File.ReadAllText(path);
            }

            // json stays null only when the file is missing. An empty file still goes to FromJson.
            if (json != null)
            {
                return JsonUtility.FromJson<CatTapProgress>(json);
            }
            else
            {
                var created = new CatTapProgress();
                created.SaveToJSON();
                return created;
            }
        }
    }
}
