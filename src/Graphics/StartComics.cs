/*
 * Plays the intro while the MainLoading scene loads in the background with activation held back.
 * Start begins the music and the load, then activates the scene after animationLength unless Skip
 * already did. The skip button appears only once loading is ready and is swapped back after a
 * cooldown.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using RenriLia.Sounds;

namespace RenriLia.Graphics
{

    public class StartComics : MonoBehaviour
    {
        [SerializeField] private float animationLength;
        [SerializeField] private float skipButtonCooldownLength;
        [SerializeField] private GameObject skipButton;
        [SerializeField] private GameObject hiddenButton;


        private AsyncOperation loadingOperation;


        private bool skipped;



        IEnumerator Start()
        {
            SoundSystem.instance.PlayMusic(Music.CityVillage, true);

            loadingOperation = SceneManager.LoadSceneAsync("MainLoading");
            loadingOperation.priority = 0;
            loadingOperation.allowSceneActivation = false;

            yield return new WaitForSeconds(animationLength);

            if (!skipped)
                loadingOperation.allowSceneActivation = true;
        }






        public void ShowButtonIfSceneIsReady()
        {
            // With allowSceneActivation false, progress stops at 0.9 once the scene is loaded, so
            // this test passes only while the scene waits for activation.
            if (loadingOperation.progress >= 0.9f)
            {
                skipButton.SetActive(true);
                hiddenButton.SetActive(false);

                StartCoroutine(HideSkipButton());
            }
        }

        IEnumerator HideSkipButton()
        {
            yield return new WaitForSeconds(skipButtonCooldownLength);
            skipButton.SetActive(false);
            hiddenButton.SetActive(true);
        }





        public void Skip()
        {
            // The flag keeps Start from activating the scene again when its wait ends.
            skipped = true;
            loadingOperation.allowSceneActivation = true;
        }
    }

}
