/*
 * Runs the ship scene on timers. Start launches two independent coroutines. One plays the tutorial
 * track and after six seconds switches to ship music with ambience; the other shows tutorial 36
 * after delayForTutorialInSeconds. The tutorial's callback waits delayAfterTutorial, fades the
 * ambience out and loads MainLoading.
 */
using System.Collections;
using UnityEngine;
using RenriLia.Sounds;

namespace RenriLia.Miscellaneous
{

    public class ShipScene : MonoBehaviour
    {

        [SerializeField] private GameObject buttonOk;

        [SerializeField] private float delayForTutorialInSeconds = 4;
        [SerializeField] private float delayAfterTutorial = 1.5f;


        void Start()
        {
            StartCoroutine(PlayMusic());
            // Both coroutines run side by side, so with the default 4-second delay the tutorial
            // opens before the music switches at 6 seconds.
            StartCoroutine(ShowTutorialIn(delayForTutorialInSeconds));
        }

        IEnumerator PlayMusic()
        {
            SoundSystem.instance.PlayMusic(Music.FirstTutorial, false);
            yield return new WaitForSeconds(6);
            SoundSystem.instance.PlayMusic(Music.Ship, Music.ShipAmbi, true, false);
        }

        IEnumerator ShowOkButtonIn(float seconds)
        {
            yield return new WaitForSeconds(seconds);
            buttonOk.SetActive(true);
        }

        IEnumerator ShowTutorialIn(float seconds)
        {
            yield return new WaitForSeconds(seconds);
            // In this file the next scene is reached only through this callback.
            TutorCatSystem.instance.ShowTutorialByIndex(36, AutoLoadScene);
        }

        void AutoLoadScene()
        {
            StartCoroutine(AutoLoadMapIn(delayAfterTutorial));
        }

        IEnumerator AutoLoadMapIn(float seconds)
        {
            yield return new WaitForSeconds(seconds);
            SoundSystem.instance.FadeOutMusic(Music.ShipAmbi);
            SceneLoadManager.LoadSceneStatic("MainLoading");
        }

    }

}
