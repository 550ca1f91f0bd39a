/*
 * Shows the bonus-city button while the expiry date stored in PlayerPrefs is still later than the
 * promo city's current time. It then counts down once per real-time second in a coroutine. When
 * the countdown passes zero, it hides the panel, resets bonus-city progress, clears the finished
 * flag and hides itself.
 */
using System;
using System.Collections;
using RenriLia.Data;
using RenriLia.Services;
using UnityEngine;
using UnityEngine.UI;

namespace RenriLia.Interface
{
    public class PromoCityButton : MonoBehaviour
    {
        [Tooltip("Ссылка на панель перехода в бонусный город")]
        [SerializeField] GameObject promoCityPanel;
        [Tooltip("Ссылка на текст-счетчик оставшегося времени")]
        [SerializeField] Text expireTimeText;



        public void Initialize(PromoCity promoCity)
        {

            var bonusCityFinishDate = "bonusCityExpireDate";

            DateTime expireDate;

            var defaultValue = DateTime.MinValue;

            // With no stored value, the default is DateTime.MinValue, which gives a negative span
            // and an early return; the stored text must parse with the current culture.
            expireDate = DateTime.Parse(PlayerPrefs.GetString(bonusCityFinishDate, defaultValue.ToString(promoCity.DateFormat)));

            var timeSpan = expireDate.Subtract(promoCity.NowDateTime);

            if (timeSpan.TotalSeconds <= 0) return;

            gameObject.SetActive(true);

            StartCoroutine(CountExpireTime(timeSpan));

        }

        private IEnumerator CountExpireTime(TimeSpan timeSpan)
        {

            // Deactivating the object ends the loop, and the countdown restarts only through a new
            // Initialize, which recomputes the time from the stored date.
            while (gameObject.activeInHierarchy)
            {

                string hours = Mathf.FloorToInt((float)timeSpan.Hours).ToString("D2");
                string minutes = timeSpan.Minutes.ToString("D2");

                // Days and the seconds field never appear together; for example, 1 day 5 h 7 min
                // shows "01, 05:07".
                if (timeSpan.Days > 0)
                {
                    string daysString = timeSpan.Days.ToString("D2");
                    expireTimeText.text = string.Format("{0}, {1}:{2}", daysString, hours, minutes);
                }
                else
                {
                    string seconds = timeSpan.Seconds.ToString("D2");
                    expireTimeText.text = string.Format("{0}:{1}:{2}", hours, minutes, seconds);
                }

                // The local span is decremented rather than re-read, so a span of 2 s shows
                // 00:00:02, 00:00:01 and 00:00:00, then finishes on the next tick.
                timeSpan = timeSpan.Subtract(TimeSpan.FromSeconds(1));
                if (timeSpan.TotalSeconds < 0)
                {
                    promoCityPanel.SetActive(false);
                    SerializeManager.ResetBonusCityProgress(30);
                    PlayerPrefs.SetInt("BonusCityIsFinished", 0);
                    Deactivate();
                    yield break;
                }


                yield return new WaitForSecondsRealtime(1);
            }
        }

        public void Deactivate()
        {
            gameObject.SetActive(false);
        }
    }
}
