/*
 * Drives a loading screen. After a short realtime pause and a forced garbage collection, it starts
 * an optional minimum-time timer, calls FirebaseSystem.SendEvents and ProgressSystem.ResetTime,
 * and unloads unused assets. It then loads the target scene with activation held and activates it
 * only once the timer has also finished. The slider covers about 0 to 0.25 while unloading and
 * 0.25 to 1 while loading.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using RenriLia.LoadingSceneHints;
using RenriLia.Services;

namespace RenriLia.Data
{
    public class LevelLoading : MonoBehaviour
    {
        [SerializeField] private LoadingSceneHintsSettings hintsSettings;
        [SerializeField] private string sceneName;
        [SerializeField] private Slider loadingSlider;

        private AsyncOperation loadingOperation;
        private AsyncOperation unloadOperation;

        private IEnumerator Start()
        {
            yield return new WaitForSecondsRealtime(0.3f);

            GC.Collect();

            // A Container, not a local bool, because the WaitFlag coroutine must set a flag this
            // iterator can see, and iterators cannot take ref parameters.
            Container<bool> minimumTimeExpired = new Container<bool>(false);
            if (hintsSettings != null)
            {
                if (hintsSettings.minimumLoadingTimeInSeconds > 0f)
                {
                    StartCoroutine(WaitFlag(minimumTimeExpired, hintsSettings.minimumLoadingTimeInSeconds));
                }
                else
                {
                    minimumTimeExpired.Value = true;
                }
            }
            else
            {
                minimumTimeExpired.Value = true;
            }

            FirebaseSystem.instance.SendEvents();
            ProgressSystem.instance.ResetTime();
            unloadOperation = Resources.UnloadUnusedAssets();

            while (unloadOperation.progress <= 0.9f)
            {
                // 0.9 × 0.278 ≈ 0.25, where the load phase below starts; that phase ends at 0.25 +
                // 0.9 × 0.833 ≈ 1.
                loadingSlider.value = unloadOperation.progress * 0.278f;
                if (unloadOperation.progress > 0.899f) break;
                yield return null;
            }

            loadingOperation = SceneManager.LoadSceneAsync(sceneName);
            loadingOperation.allowSceneActivation = false;

            while (loadingOperation.progress <= 0.9f)
            {
                loadingSlider.value = 0.25f + loadingOperation.progress * 0.833f;
                if (loadingOperation.progress > 0.899f) break;
                yield return null;
            }

            yield return new WaitUntil(() => minimumTimeExpired.Value);

            FinishLoading();
        }

        /// <summary>
        /// Only valid after Start has begun the scene load, since loadingOperation is null until
        /// then.
        /// </summary>
        public void FinishLoading() 
        {
            loadingOperation.allowSceneActivation = true;
        }

        private IEnumerator WaitFlag(Container<bool> flag, float timeInSeconds)
        {
            yield return new WaitForSecondsRealtime(timeInSeconds);
            flag.Value = true;

        }
    }
}
