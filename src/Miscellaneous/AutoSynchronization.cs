/*
 * Keeps one auto-sync object alive across scenes, and any duplicate destroys itself. When enabled
 * by the saved preference, its coroutine fetches the remote played time and hands it to
 * ProgressSystem for comparison.
 */
using System.Collections;
using RenriLia.Data;
using RenriLia.Services;
using UnityEngine;

namespace RenriLia.Miscellaneous
{
    public class AutoSynchronization : MonoBehaviour
    {
        public static AutoSynchronization instance;

        public AutoSynchronizationSettings AutoSyncSettings;

        private int attemptsCount;

        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
                DontDestroyOnLoad(gameObject);
                AutoSyncSettings.IsActive = PlayerPrefs.GetInt("IsAutoSynchActive", 0) == 1;
            }
            else
            {
                DestroyImmediate(gameObject);
            }
        }

        public IEnumerator AutoSync()
        {
            if (!AutoSyncSettings.IsActive) { yield break; }

            int playedTime = FirebaseSystem.instance.playedTime;
            // A played time of -1 triggers up to three refetches. Because attemptsCount is a
            // field, the three tries are counted across all calls to AutoSync, and a value that is
            // still -1 is passed on.
            while (playedTime == -1 && attemptsCount < 3)
            {
                yield return StartCoroutine(FirebaseSystem.instance.CheckPlayedTime(null));
                playedTime = FirebaseSystem.instance.playedTime;
                attemptsCount++;
            }
               
            yield return StartCoroutine(ProgressSystem.instance.ComparePlayedTime(playedTime));
        }

        
    }
}
