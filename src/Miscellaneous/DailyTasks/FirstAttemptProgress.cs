/*
 * Persists the first-attempt task state as pretty-printed JSON in the app's persistent data
 * folder. A new record is stamped with today's day and unset flags, and reading falls back to a
 * freshly saved record when the file is missing.
 */
using System.IO;
using UnityEngine;

namespace RenriLia.Miscellaneous.DailyTasks
{
	[System.Serializable]
	public class FirstAttemptProgress : DailyTaskProgress
	{
		public bool wasDone;

		public FirstAttemptProgress()
		{
			isRewarded = false;
			hasSeen = false;
			// Day of month only; the tasks compare it with today's day to decide expiry.
			dateDay = System.DateTime.Today.Day;
		}
		
		public void SaveToJSON()
		{
			File.WriteAllText(Application.persistentDataPath + "/FirstAttemptDailyTaskProgress.json", JsonUtility.ToJson(this, true));
		}

		public static FirstAttemptProgress ReadProgressFromJSON()
		{
			string path = Application.persistentDataPath + "/FirstAttemptDailyTaskProgress.json";
			string json = null;
			if (File.Exists(path))
			{
				json = File.ReadAllText(path);
			}

			if (json != null)
			{
				return JsonUtility.FromJson<FirstAttemptProgress>(json);
			}
			else
			{
				FirstAttemptProgress progress = new FirstAttemptProgress();
				progress.SaveToJSON();
				return progress;
			}
		}
	}
}
