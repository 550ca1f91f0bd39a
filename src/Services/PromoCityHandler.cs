/*
 * Decides, once remote config is ready, which city controls to show and whether to offer the bonus
 * city. Start subscribes Initialize to the remote-config event and also runs it at once if
 * fetching has already ended or debugMode is on. Initialize switches the UI for the current city
 * and sets up the ordinary promo button outside the bonus city. It then starts a coroutine that
 * fetches the time from a server and hands it to TryActivateButton. Pausing hides the bonus-city
 * button, and resuming runs Initialize again.
 */
using System;
using System.Collections;
using System.Globalization;
using RenriLia.Data;
using RenriLia.Data.Promo;
using RenriLia.Game;
using RenriLia.Interface;
using UnityEngine;

namespace RenriLia.Services
{
    public class PromoCityHandler : MonoBehaviour
    {
        [Tooltip("Ссылка на объект кнопки бонусного города")]
        [SerializeField] private PromoCityButton promoCityButton;
        [Tooltip("Режим для проверки работы бонусного города в редакторе. Вместо удаленных настроек подставляет заданные в коде. ВАЖНО: Не включать для релиза!)")]
        [SerializeField] private bool debugMode;
        [Tooltip("Ссылка на объект промо-кнопок")]
        [SerializeField] private GameObject promoButtons;
        [Tooltip("Ссылка на кнопку промо предложения")]
        [SerializeField] private PromoButton promoButton;
        [Tooltip("Локальные акции, из которых выбирается показываемая")]
        [SerializeField] private LocalPromoSettings[] localPromos;
		[Tooltip("Ссылка на объект кнопок переключения городов")]
        [SerializeField] private GameObject cityButtons;
        [Tooltip("Кнопка возврата в обычный мир в бонусном городе")]
        [SerializeField] private GameObject backButton;
		[Tooltip("Панель прохождения бонусного города")]
        [SerializeField] private PromoCityPanel victoryPanel;
		
		private void Start()
		{
            FirebaseSystem.instance.OnRemoteConfigFetched += Initialize;

			if (FirebaseSystem.instance.RemoteConfigFetchTryWasEnded || debugMode)
			{
				Initialize();
			}
		}

		private void Initialize()
        {
            ConfigureBonusCity(CitySelecter.instance.CurrentCity == City.BonusCity);
            if (CitySelecter.instance.CurrentCity != City.BonusCity)
            {
                PromoManager.InitializePromoButton(promoButton, localPromos, DateTime.Now);
            }
            StartCoroutine(GetTimeAndActivateButton());
		}

        /// <summary>
        /// In the bonus city the promo and city-switch buttons are hidden and only the back button
        /// shows; elsewhere it is the reverse.
        /// </summary>
        private void ConfigureBonusCity(bool isBonusCity)
        {
            promoButtons.SetActive(!isBonusCity);
			cityButtons.SetActive(!isBonusCity);
			backButton.SetActive(isBonusCity);
        }

		private IEnumerator GetTimeAndActivateButton()
		{
			var dateTimeWWW = new WWW("https://time-service.example/getDateTime");
			
            yield return dateTimeWWW;
            
            var nowTime = DateTime.Now;
			var timeTextFromServer = dateTimeWWW.text;
			// A server string without an offset is read as UTC; if parsing fails nothing further
			// happens, so the button stays inactive until the next Initialize.
			bool successGottenTime = DateTime.TryParse(timeTextFromServer, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out nowTime);
			
			if (successGottenTime)
			{
				TryActivateButton(nowTime);
			}
		}

		private void TryActivateButton(DateTime nowTime)
		{
			PromoCity promoCity;

			// debugMode builds the campaign from fixed values instead of remote config.
			if (debugMode)
			{
				promoCity = new PromoCity
				{
                    StartDateTime = new DateTime(2018, 6, 28, 8, 48, 0),
					Duration = 15,
					Periodicity = 2,
					ShortContentString = "1000gf"
				};

				promoCity.CalculateContent();
				promoCity.CalculateDateTime();
				promoCity.SetDateTime(nowTime);
			}
			else
			{
				promoCity = new PromoCity();
				promoCity.GetFromRemote();
				promoCity.SetDateTime(nowTime);
            }

			// The victory panel is set up whenever the finished flag is 1, before the window
			// check, so it appears even when the campaign is not live.
			if (PlayerPrefs.GetInt("BonusCityIsFinished", 0) == 1)
			{
				victoryPanel.Initialize(promoCity);
			}
			
			if (!promoCity.AllConditionsIsTrue)
			{
				return;
			}

            // The bonus-city button is only offered from outside the bonus city.
            if (CitySelecter.instance.CurrentCity != City.BonusCity)
			{
				promoCityButton.Initialize(promoCity);
            }
		}

		private void OnApplicationPause(bool pause)
		{
			if (pause)
			{
				DeactivatePromoCityButton();
			}
			else
			{
                if (FirebaseSystem.instance.RemoteConfigFetchTryWasEnded || debugMode)
				{
					Initialize();
				}
			}
		}

		private void DeactivatePromoCityButton()
		{
			promoCityButton.Deactivate();
        }

        private void OnDestroy()
        {
            // Unsubscribing keeps the FirebaseSystem event from calling Initialize after this
            // component is destroyed.
            FirebaseSystem.instance.OnRemoteConfigFetched -= Initialize;
        }
    }
}
