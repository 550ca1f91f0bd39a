/*
 * Shows one counter (lives, coins or one bonus type, picked by the serialized mode) in a UI Text.
 * Start writes the current value at once, then subscribes UpdateCount to the matching change
 * event. Each event stores a new target and, if no animation is running and the object is active,
 * starts a coroutine that steps the shown number toward the target every 0.05 s of real time. When
 * the count is zero and a plus image is set, the image replaces the text. OnDestroy removes the
 * same subscription that Start added.
 */
using RenriLia.Debug;
using RenriLia.Game;
using RenriLia.Game.Bonuses;
using RenriLia.Game.Levels;
using RenriLia.Services;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace RenriLia.Interface
{
	public class CountUpdater : MonoBehaviour
	{
		public enum CountMode { LifesCount, CoinsCount, BombCount, RenriLiaCount, PawCount }
		[SerializeField] private CountMode countMode;
		[SerializeField] private bool showPlusImageIfZero;
		[SerializeField] [ConditionalField("showPlusImageIfZero")] private GameObject plusImage;

		private Text thisText;
		/// <summary>
		/// Target value from the latest event; SmoothUpdate re-reads it on every step, so a change
		/// during an animation redirects the running loop instead of starting another.
		/// </summary>
		private int needCount;
		/// <summary>
		/// Keeps a second SmoothUpdate from starting while one is running.
		/// </summary>
		private bool isUpdating;

		private void Awake()
		{
			this.thisText = GetComponent<Text>();
		}

		private void Start()
		{
			// Runs before subscribing so the text already holds a number that SmoothUpdate can
			// parse.
			FastUpdate();

			switch (countMode)
			{
				case CountMode.LifesCount: LifeController.OnLifesChanged += UpdateCount; break;
				case CountMode.CoinsCount: CoinsManager.OnCoinsChanged += UpdateCount; break;
				case CountMode.BombCount: BonusManager.OnBombChanged += UpdateCount; break;
				case CountMode.RenriLiaCount: BonusManager.OnRenriLiaChanged += UpdateCount; break;
				case CountMode.PawCount: BonusManager.OnPawChanged += UpdateCount; break;
			}
		}

		public void UpdateCount()
		{
			switch (countMode)
			{
				case CountMode.LifesCount: this.needCount = LifeController.LifesCount; break;
				case CountMode.CoinsCount: this.needCount = CoinsManager.CoinsCount; break;
				case CountMode.BombCount: this.needCount = BonusManager.GetBonusCount(BonusType.Bomb); break; 
				case CountMode.RenriLiaCount: this.needCount = BonusManager.GetBonusCount(BonusType.RenriLia); break;
				case CountMode.PawCount: this.needCount = BonusManager.GetBonusCount(BonusType.Paw); break;
			}

			// A coroutine can't be started on an inactive object, so while hidden only needCount
			// is stored.
			if (!isUpdating && gameObject.activeInHierarchy)
				StartCoroutine(SmoothUpdate());
		}

		private void FastUpdate()
		{
			// Stays -1 only if the mode matches none of the cases.
			var needCount = -1;

			switch (countMode)
			{
				case CountMode.LifesCount: needCount = LifeController.LifesCount; break;
				case CountMode.CoinsCount: needCount = CoinsManager.CoinsCount; break;
				case CountMode.BombCount: needCount = BonusManager.GetBonusCount(BonusType.Bomb); break;
				case CountMode.RenriLiaCount: needCount = BonusManager.GetBonusCount(BonusType.RenriLia); break;
				case CountMode.PawCount: needCount = BonusManager.GetBonusCount(BonusType.Paw); break;
			}

			// "N0" adds group separators, for example 12345 becomes "12,345" in an English
			// culture; SmoothUpdate parses this back with AllowThousands.
			thisText.text = needCount.ToString("N0");
			CheckPlusImage(needCount);
		}

		private void CheckPlusImage(int needCount)
		{
			if (needCount == 0 && plusImage != null)
			{
				thisText.enabled = false;
				plusImage.SetActive(true);
			}
			else
			{
				thisText.enabled = true;
				if (plusImage != null)
					plusImage.SetActive(false);
			}
		}

		private IEnumerator SmoothUpdate()
		{
			this.isUpdating = true;
			// Starts from the number now on screen, so an interrupted animation carries on from
			// what the player sees.
			int currentCount = int.Parse(this.thisText.text, System.Globalization.NumberStyles.AllowThousands);
			float currentCountAsFloat = currentCount;
			int difference = Mathf.Abs(needCount - currentCount);
			// The curve maps the size of the jump to the total seconds the animation should take.
			float needTimeToFullUpdate = DebugControlled.settings.coinsUpdateSpeedCurve.Evaluate(difference);
			// Twenty steps per second match the 0.05 s wait. For example, a difference of 100 with
			// a curve value of 2 s gives 100 / 2 / 20 = 2.5 per step, which takes 40 steps. The
			// step size is fixed here even if the target changes later.
			float maxDelta = difference / needTimeToFullUpdate / 20.0f;

			while (currentCount != needCount)
			{
				currentCountAsFloat = Mathf.MoveTowards(currentCountAsFloat, needCount, maxDelta);
				// The float keeps fractional progress while the text shows whole numbers.
				currentCount = Mathf.RoundToInt(currentCountAsFloat);
				this.thisText.text = currentCount.ToString("N0");
				yield return new WaitForSecondsRealtime(0.05f);
			}

			// The plus image is checked only at the end, so counting down to zero shows the
			// numbers until the loop finishes.
			CheckPlusImage(needCount);
			this.isUpdating = false;
		}

		/// <summary>
		/// Deactivation stops SmoothUpdate, so the next change may start it again.
		/// </summary>
		private void OnDisable()
		{
			this.isUpdating = false;
		}

		private void OnDestroy()
		{
			switch (countMode)
			{
				case CountMode.LifesCount: LifeController.OnLifesChanged -= UpdateCount; break;
				case CountMode.CoinsCount: CoinsManager.OnCoinsChanged -= UpdateCount; break;
				case CountMode.BombCount: if (BonusManager.OnBombChanged != null) BonusManager.OnBombChanged -= UpdateCount; break;
				case CountMode.RenriLiaCount: if (BonusManager.OnRenriLiaChanged != null) BonusManager.OnRenriLiaChanged -= UpdateCount; break;
				case CountMode.PawCount: if (BonusManager.OnPawChanged != null) BonusManager.OnPawChanged -= UpdateCount; break;
			}
		}
	}
}
