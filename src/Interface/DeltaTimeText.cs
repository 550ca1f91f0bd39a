/*
 * Shows a countdown to the next life restore and swaps the life panel between the lives counter
 * and an infinity icon. StartChecking derives the remaining time from LifeController. CheckEnabled
 * decides which widgets show and whether the countdown runs. SecondDecrement, invoked each second
 * from Start, ticks the time down and asks for a restore at zero.
 */
using RenriLia.Data.Localization;
using RenriLia.Game.Levels;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace RenriLia.Interface
{
    public class DeltaTimeText : MonoBehaviour
    {
        [SerializeField]
        private Text lifesCountText;
        [SerializeField]
        private Image infinityImage;
        [SerializeField]
        private string maxTextLocId;

        private Text selfText;
        private TimeSpan DeltaTime;

        private void Awake()
        {
            selfText = GetComponent<Text>();
            // Stays hidden until CheckEnabled turns it on.
            selfText.enabled = false;
        }

        public void StartChecking()
        {
            // Remaining time is the period minus the elapsed time: two hours in infinite mode,
            // thirty minutes otherwise. For example, 12 minutes elapsed in normal mode leaves
            // 18:00.
            if (LifeController.InfiniteMode)
                DeltaTime = TimeSpan.FromHours(2) - LifeController.DeltaTime;
            else
                DeltaTime = TimeSpan.FromMinutes(30) - LifeController.DeltaTime;
            // Hours appear only when nonzero, and minutes and seconds are zero-padded: 1 h 5 min 7
            // s gives 1:05:07, and 9 min 3 s gives 09:03.
            selfText.text = string.Format("{0}{1}{2}:{3}{4}", DeltaTime.Hours > 0 ? DeltaTime.Hours + ":" : string.Empty, DeltaTime.Minutes > 9 ? string.Empty : "0", DeltaTime.Minutes,
                DeltaTime.Seconds > 9 ? string.Empty : "0", DeltaTime.Seconds);

            CheckEnabled();
        }

        private void Start()
        {
            InvokeRepeating("SecondDecrement", 1, 1);
        }

        /// <summary>
        /// Метод проверки. В определенных условиях прекращает свою работу..
        /// </summary>
        public void CheckEnabled()
        {
            if (LifeController.InfiniteMode)
            {
                selfText.enabled = enabled = infinityImage.enabled = true;
                lifesCountText.enabled = false;
            }
            else
            {
                // At full lives the countdown stops and the localized maximum text replaces it.
                var newEnabledValue = LifeController.LifesCount < LifeController.lifesMaximum;
                enabled = newEnabledValue;
                selfText.enabled = true;

                if (!newEnabledValue)
                    selfText.text = LocalizationManager.instance.GetLocalizedValue(maxTextLocId);

                infinityImage.enabled = false;
                lifesCountText.enabled = true;
            }
        }

        private void SecondDecrement()
        {
            // Unity keeps firing InvokeRepeating while the component is disabled, so this check is
            // what halts the countdown.
            if (!enabled)
                return;

            DeltaTime = DeltaTime.Subtract(TimeSpan.FromSeconds(1));

            if (DeltaTime.TotalSeconds <= 0)
                LifeController.CheckingForRestore();

            selfText.text = string.Format("{0}{1}{2}:{3}{4}", DeltaTime.Hours > 0 ? DeltaTime.Hours + ":" : string.Empty, DeltaTime.Minutes > 9 ? string.Empty : "0", DeltaTime.Minutes,
                DeltaTime.Seconds > 9 ? string.Empty : "0", DeltaTime.Seconds);
        }

        private void OnApplicationPause(bool pause)
        {
            if (!pause)
            {
                LifeController.CheckingForRestore();
            }
        }
    }
}
