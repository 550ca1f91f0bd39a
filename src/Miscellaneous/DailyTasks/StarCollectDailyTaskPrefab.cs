/*
 * Shows stars gained so far against the task's aim.
 */
using UnityEngine;

namespace RenriLia.Miscellaneous.DailyTasks {
	public class StarCollectDailyTaskPrefab : DailyTaskElementPrefab {

		public override void Initialize(DailyTask dailyTask)
		{
			base.Initialize(dailyTask);

			StarCollectDailyTask mainTask = dailyTask as StarCollectDailyTask;
			
			if (mainTask != null)
			{
				float currentValue = mainTask.GetGotCount();
				float aimValue = mainTask.aimCount;

				// Example: 3 of 10 stars shows "3/10" and a bar at 0.3.
				SetupInterfaceElements(currentValue, aimValue, dailyTask.awardFishCountMin);
			}
		}
	}
}
