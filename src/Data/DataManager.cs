/*
 * Persistent singleton holding settings loaded once at startup. Awake keeps the first instance
 * across scene loads, destroys later copies and reads CommonSettings. Start then restores the
 * music and sound toggles from PlayerPrefs, builds the shared wait objects from those settings and
 * raises OnDataLoaded.
 */
using UnityEngine;
using RenriLia.Data.Serializable;

namespace RenriLia.Data
{
    [DisallowMultipleComponent]
    public class DataManager : MonoBehaviour
    {
        public delegate void DataLoaded(object sender);
        /// <summary>
        /// Static and raised once, from the surviving instance's Start; listeners added after that
        /// miss it.
        /// </summary>
        public static event DataLoaded OnDataLoaded;

        [HideInInspector] public Vector2 tableCenterPosition = Vector2.zero;
        [HideInInspector] public float SpawnPositionY;

        public static DataManager instance;

        public readonly float rowSize = 0.575f;

        [HideInInspector] public CommonSettings commonSettings = new CommonSettings();
        public bool MusicOn { get; set; } 
        public bool SoundOn { get; set; }

        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
                DontDestroyOnLoad(gameObject);
                ReadCommonSettingsFromJSON();
            }
            else
            {
                DestroyImmediate(gameObject);
            }
        }

        private void Start()
        {
            // Missing keys default to 1, so both toggles start on at first launch; any stored
            // value other than 1 reads as off.
            if (!PlayerPrefs.HasKey("MusicOn")) PlayerPrefs.SetInt("MusicOn", 1);
            if (!PlayerPrefs.HasKey("SoundOn")) PlayerPrefs.SetInt("SoundOn", 1);

            MusicOn = PlayerPrefs.GetInt("MusicOn") == 1;
            SoundOn = PlayerPrefs.GetInt("SoundOn") == 1;

            WaitInstructions.WaitDieAnimation = new WaitForSeconds(commonSettings.waitTimeForMarkDie);
            WaitInstructions.WaitForChecking = new WaitForSeconds(commonSettings.TimeBetweenCheckingForFallingMarks);

            OnDataLoaded?.Invoke(this);
        }

        private void ReadCommonSettingsFromJSON()
        {
            commonSettings = Configurations.GetCommonSettings();
        }
    }
}
