using RenriLia.Data;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace RenriLia.Interface
{
    /// <summary>
    /// Singleton, kept across scenes, that starts levels and switches scenes and cities.
    /// </summary>
    [DisallowMultipleComponent]
    public class MainMenu : MonoBehaviour
    {
        public static MainMenu instance;

        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
                DontDestroyOnLoad(gameObject);
            }
            else
            {
                DestroyImmediate(gameObject);
            }
        }

        /// <summary>
        /// Hands the chosen level to SerializeManager before the level scene loads; the values
        /// drive unlocking and bonus-city handling when the level ends.
        /// </summary>
        public void SetLevelIndexes(int levelIndex, int[] nextLevels, bool isFinal, bool isBonusCityLevel)
        {
            SerializeManager.SetLevelIndex(levelIndex, nextLevels, isFinal, isBonusCityLevel);
        }

        public void LoadScene(string sceneName)
        {
            SceneManager.LoadScene(sceneName);
        }

        /// <summary>
        /// The city is stored before the loading scene starts, so the reloaded map shows it.
        /// </summary>
        public void LoadCity(int city)
        {
            CitySelecter.instance.SetCity(city);
            LoadScene("MapLoading");
        }
    }
}
