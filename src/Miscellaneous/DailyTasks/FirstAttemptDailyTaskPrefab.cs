/*
 * Shows the first-attempt task as progress 0 or 1 against an aim of 1.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RenriLia.Miscellaneous.DailyTasks {
	public class FirstAttemptDailyTaskPrefab : DailyTaskElementPrefab {
		

		public override void Initialize(DailyTask dailyTask)
		{
			base.Initialize(dailyTask);
			
			if (dailyTask != null)
			{
				float currentValue = dailyTask.isCompleted() ? 1 : 0;

				// When completed, the value 1 is not below the aim, so the bar is left unchanged.
				SetupInterfaceElements(currentValue, 1, dailyTask.awardFishCountMin);
			}
		}
	}
}
