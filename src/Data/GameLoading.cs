/*
 * Chooses the first scene by a PlayerPrefs flag: the very first launch loads Ship and later
 * launches load MainMap. Activation is held until loading reaches its last step, while a slider
 * shows progress.
 */
using System.Collections;
using RenriLia.Services;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Firebase.Analytics;

namespace RenriLia.Data
{
    public class GameLoading : MonoBehaviour
    {
        [SerializeField] private Slider loadingSlider;

        private IEnumerator Start()
        {
            AsyncOperation loadingOperation;

            // Defaults to 0 when the key is absent, which marks a first launch.
            int notFirstStart = PlayerPrefs.GetInt("notFirstStart", 0);

            if (notFirstStart == 0)
            {
                PlayerPrefs.SetInt("notFirstStart", 1);
                loadingOperation = SceneManager.LoadSceneAsync("Ship");
            }

            else
            {
                Parameter notFirst = new Parameter(AnalyticsParameters.ParameterValue, 1L);
                loadingOperation = SceneManager.LoadSceneAsync("MainMap");
            }

            loadingOperation.allowSceneActivation = false;

            while (loadingOperation.progress <= 0.9f)
            {
                // With activation held, progress stops at 0.9, hence the break; the slider then
                // ends near 0.5 + 0.9 × 0.555 = 0.9995.
                loadingSlider.value = 0.5f + loadingOperation.progress * 0.555f;
                if (loadingOperation.progress > 0.899f) break;
                yield return null;
            }

            loadingOperation.allowSceneActivation = true;
        }
    }
}
