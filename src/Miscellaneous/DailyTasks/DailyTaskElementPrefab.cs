/*
 * Displays one daily task as a list element: Initialize stores the task, shows the view for its
 * state and wires the take button to grant rewards. The first time an unseen task is displayed, it
 * may log an analytics event and marks the task seen. Subclasses call SetupInterfaceElements with
 * their own progress and aim values to fill in the texts and the progress bar. OnEnable refreshes
 * the view so that state changes made while the element was hidden appear when it is shown again.
 */
using System;
using RenriLia.Game;
using RenriLia.Interface;
using RenriLia.Miscellaneous.DailyReward;
using UnityEngine;
using UnityEngine.UI;

namespace RenriLia.Miscellaneous.DailyTasks {
	public class DailyTaskElementPrefab : MonoBehaviour {

		#region Fields

		private Button thisButton;
		private DailyTask currentDailyTask;

		public GameObject activeView;
		public GameObject completedView;
		public GameObject rewardedView;
		public Button takeButton;

		[SerializeField] Text[] aimTextes;
		[SerializeField] Text[] awardTextes;
		[SerializeField] Slider progressBar;
		[SerializeField] Text progressBarText;
		[SerializeField] Image progressBarSlider;

		#endregion
		
		
		#region PublicMethods
		
		public virtual void Initialize(DailyTask dailyTask)
		{
			currentDailyTask = dailyTask;
			
			SetStateView(currentDailyTask.State);

			// Clearing first keeps repeated Initialize calls from stacking several reward handlers
			// on one button.
			takeButton.onClick.RemoveAllListeners();
			takeButton.onClick.AddListener(() =>
			{
				// Rewards are taken from GetRewards, which in the shown tasks also marks the task
				// rewarded and saves it; the view is refreshed afterwards so it can switch to the
				// rewarded state.
				DailyRewardGiver.GiveRewards(currentDailyTask.GetRewards(), true);
				SetStateView(currentDailyTask.State);
			});

			if (!currentDailyTask.HasSeen())
			{
				if (Debug.DebugControlled.settings.enableLogEvents)
				{
					Services.FirebaseSystem.instance.LogEvent(AnalyticsEventType.DailyTaskPanelOpened);
				}
				currentDailyTask.SetHasSeen();
			}
		}

		#endregion

		/// <summary>
		/// Exactly one of the three views ends up active; an unknown state throws.
		/// </summary>
		void SetStateView(DailyTaskState state)
		{
			switch (state)
			{
				case DailyTaskState.Active:
					activeView.SetActive(true);
					completedView.SetActive(false);
					rewardedView.SetActive(false);
					break;
				case DailyTaskState.Completed:
					activeView.SetActive(false);
					completedView.SetActive(true);
					rewardedView.SetActive(false);
					break;
				case DailyTaskState.Rewarded:
					activeView.SetActive(false);
					completedView.SetActive(false);
					rewardedView.SetActive(true);
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		protected virtual void OnEnable()
		{
			if (currentDailyTask != null)
			{
				SetStateView(currentDailyTask.State);
			}
		}

		protected void SetupInterfaceElements(float progressValue, float aimValue, int awardValue)
		{
			foreach (Text text in aimTextes)
			{
				// Replacing consumes the "{X}" placeholder, so only the first call changes a given
				// Text.
				text.text = text.text.Replace("{X}", aimValue.ToString());
			}

			foreach (Text text in awardTextes)
			{
				text.text = text.text.Replace("{X}", awardValue.ToString());
			}
			
			// The bar is updated only while the aim is not reached; otherwise its text and value
			// are left as they were.
			if (progressValue < aimValue)
			{
				progressBarText.text = $"{progressValue.ToString()}/{aimValue.ToString()}";
				float viewValue = progressValue / aimValue;
				progressBarSlider.enabled = progressValue > 0;
				// Example: progress 1 of 5 gives "1/5" and 0.2; progress 0 of 5 gives a value
				// clamped up to 0.145, with the fill image hidden.
				progressBar.value = Mathf.Clamp(viewValue, 0.145f, 1);
			}
		}
	}
}
