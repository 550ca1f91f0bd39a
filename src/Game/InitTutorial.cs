/*
 * Shows the tutorial prompt for an index while the game is paused, and sends an analytics event if
 * the prompt object is disabled within two real seconds of being shown. Initialize pauses without
 * opening the menu, records the start time and index, and creates the prompt under placeForPrompt.
 * If the index is negative or has no prompt prefab, InitializeBar resumes the game straight away.
 * OnDisable measures the elapsed time against the recorded start.
 */
using RenriLia.Debug;
using RenriLia.Interface;
using RenriLia.Services;
using static RenriLia.Services.AnalyticsParameters;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;

namespace RenriLia.Game
{
	public class InitTutorial : MonoBehaviour
	{
		[SerializeField]
		private GameObject[] prompts;
		[SerializeField]
		private Transform placeForPrompt;

		/// <summary>
		/// realtimeSinceStartup ignores Time.timeScale, so the measured time is wall-clock time.
		/// </summary>
		private float startRealTime;
		private int currentTutorialIndex;
		public void Initialize(int tutorialIndex)
		{
			PauseMenu.PauseGameWithoutOpenMenu();

			this.startRealTime = Time.realtimeSinceStartup;
			this.currentTutorialIndex = tutorialIndex;

			if (tutorialIndex >= 0)
			{
				if (this.prompts[tutorialIndex] != null)
				{
					this.gameObject.SetActive(true);
					Instantiate(this.prompts[tutorialIndex], placeForPrompt, false);
				}
				else
				{
					this.InitializeBar();
				}
			}
			else
			{
				this.InitializeBar();
			}

			if (DebugControlled.settings.enableD2DEvents)
			{
				// Index 17 is reported as the finish state; every other index is sent one-based.
				DevToDev.Analytics.Tutorial(tutorialIndex == 17 ? DevToDev.TutorialState.Finish : tutorialIndex + 1);
			}

		}

		public void InitializeBar()
		{
			PauseMenu.ResumeGameWithoutOpenMenuStatic();
		}

		void OnDisable()
		{
			float trueTime = Time.realtimeSinceStartup;

			if (trueTime - this.startRealTime < 2)
			{
				string eventName = "FastTutorialSkip";
				Dictionary<string, object> parameterDictianary = new Dictionary<string, object>();
				parameterDictianary.Add("level_index", RenriLia.Data.SerializeManager.levelIndex);
				parameterDictianary.Add("tutorialIndex", this.currentTutorialIndex);

				Analytics.CustomEvent(eventName, parameterDictianary);

				if (DebugControlled.settings.enableLogEvents)
				{
					FirebaseSystem.instance.LogEvent(AnalyticsEventType.FastTutorialSkip,
					new TutorialIndexParameter(currentTutorialIndex).AsParameter());
				}
			}

		}
	}
}
