/*
 * Decides at startup whether to show the rewarded-ad element. It first checks the internet
 * connection in a coroutine, then applies a cooldown measured from the last ad shown. It
 * subscribes to static AdsSystem video events and to AdFish.OnClick in Start and removes the same
 * handlers in OnDestroy. A click shows a loading indicator and requests an ad load, then polls
 * until the ad is loaded. ShowRewardedAd hides the element, saves the current time as the cooldown
 * start, and plays the ad.
 */
using RenriLia.Data;
using RenriLia.Debug;
using RenriLia.Game;
using RenriLia.Interface;
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;


namespace RenriLia.Services
{
    class AdsManager : MonoBehaviour
    {
        [SerializeField]
        private AdDependentElement adDependentElement;
        [SerializeField]
        private int minutesToShowAd;
        [SerializeField]
        private bool isMainMapAd;
        [SerializeField]
        private GameObject loadingObject;
        [SerializeField]
        [Tooltip("Кнопка OK из панели предложения посмотреть рекламу")]
        private Button buttonOk;
        private HideableButton hideableButton;

        private bool isHaveConnection;
        private DateTime lastAdActivatedTime;
        private TimeSpan deltaTimeSpan;

        private void Start()
        {
            hideableButton = buttonOk.GetComponent<HideableButton>();
            StartCoroutine(EnablingFishProcess());

            AdsSystem.OnVideoClosed += HideAdFish;
            AdsSystem.OnVideoOpened += LogOpenEvent;
            AdsSystem.OnVideoReward += LogRewardEvent;
            // Handlers run in subscription order: show the loading indicator, start polling, then
            // request the load.
            AdFish.OnClick += EnableLoadingElement;
            AdFish.OnClick += StartIsReadyChecking;
            AdFish.OnClick += AdsSystem.instance.LoadRewardBasedAd;
        }

        private void StartIsReadyChecking()
        {
            StartCoroutine(StartIsReadyCheckingProcess());
        }

        private IEnumerator StartIsReadyCheckingProcess()
        {
            // Polls every half second of real time, so it is unaffected by Time.timeScale, and
            // keeps waiting until the ad reports loaded.
            while (!AdsSystem.instance.RewardedBasedVideoIsLoaded())
                yield return new WaitForSecondsRealtime(0.5f);

            DisableLoadingElement();
        }

        private bool IsCanEnableAdFish() //Если минут > 0 и есть значение, сравниваем. Если минут 0, возвращаем сразу true
        {
            if (!isHaveConnection)
                return false;

            if (minutesToShowAd == 0)
                return true;
            
            // The time is stored with InvariantCulture in ShowRewardedAd and parsed with the same
            // culture here, so the format matches whatever the device locale is.
            if (PlayerPrefs.HasKey("lastAdActivatedTime"))
                lastAdActivatedTime = System.DateTime.Parse(PlayerPrefs.GetString("lastAdActivatedTime"), CultureInfo.InvariantCulture);
            else
                return true;

            // For example, with minutesToShowAd 30 and the last ad 12 minutes ago, 12 >= 30 is
            // false and the element stays hidden.
            deltaTimeSpan = System.DateTime.Now - lastAdActivatedTime;
            return deltaTimeSpan.TotalMinutes >= minutesToShowAd;
        }

        private void OnDestroy()
        {
            AdsSystem.OnVideoClosed -= HideAdFish;
            AdsSystem.OnVideoOpened -= LogOpenEvent;
            AdsSystem.OnVideoReward -= LogRewardEvent;
            AdFish.OnClick -= EnableLoadingElement;
            AdFish.OnClick -= StartIsReadyChecking;
            AdFish.OnClick -= AdsSystem.instance.LoadRewardBasedAd;
        }

        private IEnumerator EnablingFishProcess()
        {
            // Coroutines cannot use out parameters, so the connection result is passed back
            // through this container.
            Container<bool> isConnected = new Container<bool>();
            // Yielding the nested coroutine waits for the check to finish before its value is
            // read.
            yield return StartCoroutine(ConnectionChecker.CheckInternetConnection(isConnected));
            isHaveConnection = isConnected.Value;

            // This component decides only once, in Start.
            if (IsCanEnableAdFish())
                EnableAdFish();
        }

        private void EnableLoadingElement()
        {
            loadingObject.SetActive(true);
            // Blocks the offer's OK button while the ad is loading. DisableLoadingElement makes it
            // interactable again.
            hideableButton.Disinteract();
        }

        private void DisableLoadingElement()
        {
            loadingObject.SetActive(false);
            hideableButton.Interact();
        }

        public void HideAdFish()
        {
            // Also runs whenever any video closes, through the OnVideoClosed subscription.
            adDependentElement.Disable() ;
        }

        public void EnableAdFish()
        {
            if (isMainMapAd && DebugControlled.settings.enableLogEvents)
            {
                FirebaseSystem.instance.LogEvent(AnalyticsEventType.FishRewardAdButtonActivate);
            }
            adDependentElement.Enable();
        }

        public void ShowRewardedAd()
        {
            HideAdFish();
            // The timestamp is saved before the ad plays, so the cooldown starts when the ad is
            // requested.
            PlayerPrefs.SetString("lastAdActivatedTime", System.DateTime.Now.ToString(CultureInfo.InvariantCulture));
            AdsSystem.instance.ShowRewardBasedAd();
        }

        private void LogOpenEvent()
        {
            if (isMainMapAd && DebugControlled.settings.enableLogEvents)
            {
                FirebaseSystem.instance.LogEvent(AnalyticsEventType.FishRewardAdOpened);
            }         
        }

        private void LogRewardEvent()
        {
            if (isMainMapAd)
            {
                if(DebugControlled.settings.enableLogEvents)
                    FirebaseSystem.instance.LogEvent(AnalyticsEventType.FishRewardAdRewarded);

                // AppMetrica reporting has its own setting, separate from the Firebase flag.
                if (DebugControlled.settings.enableAppMetricaEvents)
                    AppMetricaAnalyticsSystem.instance.SendAdWatchAppMetricaEvent();
            }
        }
        public void LogCloseAdPanelEvent()
        {
            if (DebugControlled.settings.enableLogEvents)
            {
                FirebaseSystem.instance.LogEvent(AnalyticsEventType.FishRewardPanelClosed);
            }
        }
    }
}
