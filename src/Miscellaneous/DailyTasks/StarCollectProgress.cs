/*
 * Persists the star-collect task state as JSON in the persistent data folder, keeping the count of
 * stars gained today. Add compares a level's new star count with the stars already stored in the
 * level history, so replaying a level only counts improvements. Reading falls back to a freshly
 * saved record when the file is missing.
 */
using System.IO;
using RenriLia.Data;
using UnityEngine;

namespace RenriLia.Miscellaneous.DailyTasks
{
	[System.Serializable]
	public class StarCollectProgress : DailyTaskProgress
	{
		public int length;
		
		public StarCollectProgress()
		{
			length = 0;
			isRewarded = false;
			hasSeen = false;
			dateDay = System.DateTime.Today.Day;
		}

		public bool Add(int levelId, int starCount)
		{
			// A level with no history counts all of its stars as new.
			bool isNewHistory = !SerializeManager.ContainsHistory(levelId, true);
			
			// Example: history holds 1 star and the level now gives 3, so 2 are added; history 3
			// and now 2 adds nothing. This counts a gain only if it runs before the history stores
			// the new result.
			int difference = starCount - (isNewHistory ? 0 : SerializeManager.GetStarsCountFromHistory(levelId));

			if (difference > 0)
			{
				length += difference;
				SaveToJSON();
				return true;
			}
			else
			{
				return false;
			}
		}
		
		public void SaveToJSON()
		{
			File.WriteAllText(Application.persistentDataPath + "/StarCollectDailyTaskProgress.json", JsonUtility.ToJson(this, true));
		}

		public static StarCollectProgress ReadProgressFromJSON()
		{
			string path = Application.persistentDataPath + "/StarCollectDailyTaskProgress.json";
			string json = null;
			if (File.Exists(path))
			{
				json = File.ReadAllText(path);
			}

			if (json != null)
			{
				return JsonUtility.FromJson<StarCollectProgress>(json);
			}
			else
			{
				StarCollectProgress progress = new StarCollectProgress();
				progress.SaveToJSON();
				return progress;
			}
		}
	}
}
