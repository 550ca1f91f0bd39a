/*
 * Shows the promo button only while a promo still has time left. It wires the button's click to
 * open the promo panel, shows the preview image picked from the promo's short content string, and
 * starts the expiry countdown. One Initialize overload takes general promo settings and gives the
 * timer no local settings. The other takes local settings and may skip the button to open the
 * panel at once. When time runs out, OnTimeEnds hides the panel and the button, and for local
 * promos also deactivates the settings and may report the expiry.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Random = UnityEngine.Random;
using RenriLia.Data;
using RenriLia.Miscellaneous.SuperCats;
using RenriLia.Services;
using RenriLia.Debug;

namespace RenriLia.Interface
{
    public class PromoButton : MonoBehaviour
    {
        [Tooltip("Ссылка на панель покупки промо предложения")]
        [SerializeField] PromoPanel promoPanel;
        [Tooltip("Ссылка на текст-счетчик оставшегося времени")]
        [SerializeField] Text expireTimeText;
        [Tooltip("Набор составных объектов-изображений разного сочетания бонусов, рыбок, которые могут составлять промо набор")]
        [SerializeField] GameObject[] imageExamples;
        [Tooltip("Ссылка на объект карты кота-помощника")]
        [SerializeField] SuperCatCardObject superCatCardObject;

        Button thisButton;
        [SerializeField] ExpireTimer expireTimer;

        /// <summary>
        /// Инициализирует кнопку для промо панели. Считается как активная с момента вызова.
        /// </summary>
        public void Initialize(Data.Promo.PromoSettings settings)
        {
            // Remaining time is measured against the settings' own current time, not the device
            // clock; for example, expiry 12:00 with now 11:30 gives 30 minutes.
            var timeSpan = settings.ExpireDateTime.Subtract(settings.NowDateTime);

            // An expired promo returns early and leaves the button's active state unchanged.
            if (timeSpan.TotalSeconds <= 0) return;
            
            gameObject.SetActive(true);

            thisButton = GetComponent<Button>();
            // Clearing listeners first means repeated Initialize calls still open the panel only
            // once per click.
            thisButton.onClick.RemoveAllListeners();
            thisButton.onClick.AddListener(() =>
            {
                promoPanel.Initialize(settings);
            });

            ChooseImageExample(settings.ShortContentString);

            expireTimer.StartCount(timeSpan, null);
            // Removing before adding keeps exactly one OnTimeEnds subscription, however many times
            // Initialize runs.
            expireTimer.OnTimeEnds -= OnTimeEnds;
            expireTimer.OnTimeEnds += OnTimeEnds;
        }

        private void OnTimeEnds(LocalPromoSettings settings)
        {
            promoPanel.gameObject.SetActive(false);
            Deactivate();
            // Settings are null for promos started through the general-settings overload, so only
            // local promos get deactivated and reported.
            if(settings != null)
            {
                settings.Deactivate();

                if (DebugControlled.settings.enableAppMetricaEvents)
                {
                    AppMetricaAnalyticsSystem.instance.SendLocalPromoIsExpiredEvent(settings.PromoName);
                }
            }
        }

        /// <summary>
        /// Инициализирует кнопку для промо панели. Считается как активная с момента вызова.
        /// </summary>
        public void Initialize(LocalPromoSettings settings)
        {
            var expireDateDouble = settings.GetFinishDateTime();

            var timeSpan = expireDateDouble.Subtract(settings.NowDateTime);

            if (timeSpan.TotalSeconds <= 0) return;

            // A forced-open promo bypasses the button and timer: the button is hidden and the
            // panel opens immediately.
            if (settings.IsForcedOpen)
            {
                Deactivate();
                promoPanel.Initialize(settings);
                   return;
            }


            gameObject.SetActive(true);

            thisButton = GetComponent<Button>();
            thisButton.onClick.RemoveAllListeners();
            thisButton.onClick.AddListener(() => {
                promoPanel.Initialize(settings);
            });

            ChooseImageExample(settings.ShortContentString);

            expireTimer.StartCount(timeSpan, settings);
            expireTimer.OnTimeEnds -= OnTimeEnds;
            expireTimer.OnTimeEnds += OnTimeEnds;
        }

        private void ChooseImageExample(string shortContentString)
        {
            // Only the example whose position equals this index stays active; an index outside the
            // array hides them all.
            var index = Data.Promo.PromoExtensions.GetExampleImageIndex(shortContentString);

            var content = Data.Promo.PromoExtensions.GetContentFromShortDescription(shortContentString);

            for (int i = 0; i < imageExamples.Length; i++)
            {
                imageExamples[i].SetActive(i == index);
            }

            // Only the first content entry is checked; unless it is a super cat card, the card
            // object keeps its previous state.
            if (content.Count > 0)
            {
                var cardReward = content[0];

                if (cardReward.rewardType == Game.RewardType.SuperCatCard)
                    superCatCardObject.Initialize(cardReward.superCatType, false, null);
            }
        }

        public void Deactivate()
        {
            gameObject.SetActive(false);
        }

    }
}
