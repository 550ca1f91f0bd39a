/*
 * Opens the daily tasks panel at start if a task is completed but not yet rewarded; otherwise it
 * subscribes the panel to completion of CatTapDailyTask tasks. On destroy, it asks the manager to
 * clear the current task events.
 */
using RenriLia.Interface;
using UnityEngine;

namespace RenriLia.Miscellaneous.DailyTasks
{
	public class DailyTaskObserver : MonoBehaviour {

		#region Fields
		
		[SerializeField] DailyTasksPanel dailyTasksPanel;
		bool wasAssigned;

		#endregion

		private void Start()
		{
			foreach (DailyTask task in DailyTasksManager.instance.currentTasks)
			{
				if (task != null)
				{
					if (task.isCompleted() && !task.IsRewarded())
					{
						dailyTasksPanel.EnablePanel();
					}
					else if (task is CatTapDailyTask)
					{
						wasAssigned = true;
						task.OnCompleted += dailyTasksPanel.EnablePanel;
					}
				}
			}
		}

		/// <summary>
		/// Unsubscribes through the manager so the panel handlers do not outlive this object.
		/// </summary>
		private void OnDestroy()
		{
			DailyTasksManager.instance.ClearCurrentTaskEvents();
		}
	}
}
