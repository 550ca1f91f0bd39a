/*
 * Shows a loading screen while Google Play sign-in and then auto-sync run in order, and then loads
 * the "MainLoading" scene. A fake progress bar and a real-time timeout run alongside them as
 * separate coroutines. If the timeout fires first, a panel lets the player skip ahead and cancel
 * the remaining work.
 */
using RenriLia.Data;
using RenriLia.Services;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using RenriLia.Debug;

namespace RenriLia.Miscellaneous
{
    public class AuthorizationScene : MonoBehaviour
    {
        [SerializeField] Slider loadingSlider;
        [SerializeField] float connectionTimeoutInSec;
        [SerializeField] YesNoPanel timeoutPanel;

        IEnumerator Start()
        {
            // Both side coroutines run on this object, so the StopAllCoroutines yes-listener also
            // stops them and Start.
            StartCoroutine(FakeLoading());
            StartCoroutine(TimeoutCoroutine());
            
            yield return StartCoroutine(GooglePlayServicesSystem.instance.AutoAuthenticateWithFirebase());
            yield return StartCoroutine(AutoSynchronization.instance.AutoSync());

            LoadNextScene();
        }

        void LoadNextScene()
        {
            // Setting 0.5 also ends FakeLoading's loop, whose exit condition is value < 0.5.
            loadingSlider.value = 0.5f;
            SceneManager.LoadSceneAsync("MainLoading");
        }

        IEnumerator TimeoutCoroutine()
        {
            yield return new WaitForSecondsRealtime(connectionTimeoutInSec);
            timeoutPanel.Initialize();
            timeoutPanel.AddYesListener(LoadNextScene);
            timeoutPanel.AddYesListener(GooglePlayServicesSystem.instance.CancelTrying);
            // The order matters. The scene load is requested first, then StopAllCoroutines ends
            // Start, so Start cannot reach its own LoadNextScene and load the scene a second time.
            timeoutPanel.AddYesListener(StopAllCoroutines);
        }

        IEnumerator FakeLoading()
        {
            // The step shrinks by 0.0003 per tick until it drops below 0.002, ending at about
            // 0.0018. The bar therefore slows down and needs roughly 110 ticks to reach 0.5.
            var step = 0.015f;

            while(loadingSlider.value < 0.5f)
            {
                loadingSlider.value += step;

                if (step >= 0.002f)
                    step -= 0.0003f;

                yield return WaitInstructions.WaitOneTwentyOfSecond;
            }
        }
    }
}
