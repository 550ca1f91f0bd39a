/*
 * Runs a once-per-second countdown that writes the remaining time into a text field. When the time
 * runs out, it raises OnTimeEnds with the promo settings given to StartCount. The loop exits
 * without raising the event if the object stops being active in the hierarchy.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using RenriLia.Data.Localization;
using RenriLia.Data;

namespace RenriLia.Interface
{
    public class ExpireTimer : MonoBehaviour
    {
        /// <summary>
        /// Ссылка на текст-счетчик оставшегося времени
        /// </summary>
        [Tooltip("Ссылка на текст-счетчик оставшегося времени")]
        [SerializeField] Text expireTimeText = default;

        /// <summary>
        /// Receives the settings passed to StartCount, which may be null.
        /// </summary>
        public System.Action<LocalPromoSettings> OnTimeEnds;

        private IEnumerator CountExpireTime(TimeSpan timeSpan, LocalPromoSettings settings = null)
        {
            while (gameObject.activeInHierarchy)
            {
                double days = timeSpan.TotalDays;
                var daysString = Mathf.FloorToInt((float)days).ToString();
                double hours = Mathf.FloorToInt((float)timeSpan.TotalHours);
                var hoursString = hours.ToString();
                var minutes = timeSpan.Minutes.ToString("D2");
                var seconds = timeSpan.Seconds.ToString("D2");


                // More than one day shows whole days, so 1.5 days gives "1 days". Exactly one day
                // falls through to hours and shows "24 hours". Under an hour the text switches to
                // mm:ss, so 5 minutes 7 seconds shows "05:07".
                if (days > 1)
                {
                    expireTimeText.text = $"{daysString} {LocalizationManager.instance.GetLocalizedValue("days")}";
                }
                else if (hours >= 1)
                {
                    expireTimeText.text = $"{hoursString} {LocalizationManager.instance.GetLocalizedValue("hours")}";
                }
                else
                {
                    expireTimeText.text = $"{minutes}:{seconds}";
                }
                timeSpan = timeSpan.Subtract(TimeSpan.FromSeconds(1));

                // The check runs after the subtraction. Starting from 1 second, the timer shows
                // "00:01", waits, shows "00:00", drops to -1 second, and raises the event without
                // a further wait.
                if (timeSpan.TotalSeconds < 0)
                {
                    if (OnTimeEnds != null)
                    {
                        OnTimeEnds(settings);
                    }
                    yield break;
                }
                // A realtime wait keeps the countdown running at wall-clock speed even when
                // Time.timeScale is changed.
                yield return new WaitForSecondsRealtime(1);
            }
        }

        /// <summary>
        /// Each call starts a separate coroutine over the same text field.
        /// </summary>
        public void StartCount(TimeSpan timeSpan, LocalPromoSettings localSettings = null)
        {
            StartCoroutine(CountExpireTime(timeSpan, localSettings));
        }
    }
}
