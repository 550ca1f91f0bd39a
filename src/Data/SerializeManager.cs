/*
 * Keeps a static in-memory copy of the player's progress file and the context of the level being
 * played, and answers progress queries from that copy. SetLevelIndex records the current level,
 * the levels it unlocks and whether it is final or in the bonus city. UnlockNextLevels and
 * AddAndSaveNewLevelHistory later read those values to change and save progress. Awake fills the
 * cache, so static queries such as ContainsHistory and LevelIsOpen depend on an instance having
 * woken first. The unlock methods reload the file from Configurations, save it and store it back
 * in the cache, while several instance methods rewrite or delete the saved file and PlayerPrefs
 * keys and then reload a scene.
 */
using System;
using System.Linq;
using RenriLia.Data.Serializable;
using RenriLia.Game;
using RenriLia.Services;
using static RenriLia.Services.AnalyticsParameters;
using DevToDev;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace RenriLia.Data
{
    public class SerializeManager : MonoBehaviour
    {
        /// <summary>
        /// Set only through SetLevelIndex, and used as the default level by the ForCurrentLevel
        /// helpers and by the parameterless GetStarsCountFromHistory.
        /// </summary>
        public static int levelIndex { get; private set; }
        /// <summary>
        /// Combined with isBonusCityLevel in CheckForEndBonusCity and AddAndSaveNewLevelHistory,
        /// and with the current city in UnlockNextLevels.
        /// </summary>
        private static bool isFinalLevel { get; set; }
        /// <summary>
        /// Null until Awake, D2DSetCurrentUserLevel or an unlock method assigns it. Most static
        /// queries dereference it without a check, while AddAndSaveNewLevelHistory returns silently
        /// when it is null.
        /// </summary>
        private static ProgressFile progressFile;
        /// <summary>
        /// Passed to AddOpened when the current level is won, so these are the levels that a win
        /// unlocks.
        /// </summary>
        public static int[] NextLevelIndexes { get; private set; }
        public static bool immediatelyOpenNext { get; set; }
        /// <summary>
        /// Set to true only by UnlockNextLevels when it adds a city. Nothing in this class resets
        /// it.
        /// </summary>
        public static bool nextCityOpened { get; set; }


        public static bool isBonusCityLevel = false;

        /// <summary>
        /// Must run before UnlockNextLevels and AddAndSaveNewLevelHistory, because both methods
        /// read the four values stored here.
        /// </summary>
        public static void SetLevelIndex(int value, int[] nextLevelIndexes, bool isFinal, bool bonusCityLevel)
        {
            isFinalLevel = isFinal;
            levelIndex = value;
            NextLevelIndexes = nextLevelIndexes;
            isBonusCityLevel = bonusCityLevel;
        }

        private static ProgressFile ReadProgressFileFromJSON()
        {
            return Configurations.GetProgressFile();
        }

        /// <summary>
        /// Starts from a fresh read rather than the cache, saves without conditions, and then
        /// replaces the cache with the edited file.
        /// </summary>
        public static void UnlockNextCity()
        {
            ProgressFile progressFile = ReadProgressFileFromJSON();
            progressFile.AddNextCity();
            progressFile.SaveToJSON();
            SerializeManager.progressFile = progressFile;
        }

        public static bool CheckForEndBonusCity()
        {
            return (isFinalLevel && isBonusCityLevel);
        }

        /// <summary>
        /// Same reload, edit, save and cache cycle as UnlockNextCity, with the level count supplied
        /// by the caller.
        /// </summary>
        public static void ResetBonusCityProgress(int bonusCityLevelsCount)
        {
            ProgressFile progressFile = ReadProgressFileFromJSON();
            progressFile.ResetBonusCityProgress(bonusCityLevelsCount);
            progressFile.SaveToJSON();
            SerializeManager.progressFile = progressFile;
        }

        public static void UnlockNextLevels()
        {
            ProgressFile progressFile = ReadProgressFileFromJSON();
            // A city is added only when the final level belongs to the newest open city. For
            // example, with open cities [0, 1], finishing city 1's final level adds a city, but
            // replaying city 0's final level does not.
            if (isFinalLevel
                && (int) CitySelecter.instance.CurrentCity == progressFile.openCitiesIndexes.Last())
            {
                progressFile.AddNextCity();
                nextCityOpened = true;
                progressFile.SaveToJSON();
            }

            // Otherwise the file is written only when AddOpened reports a change, so replays that
            // open nothing cause no disk write.
            if (progressFile.AddOpened(NextLevelIndexes))
            {
                progressFile.SaveToJSON();
            }

            SerializeManager.progressFile = progressFile;
        }

        public void UnlockAll()
        {
            UnlockAllStatic();
        }

        /// <summary>
        /// Range(1, 270) yields levels 1 through 270 inclusive, and every City value is marked
        /// open. The JSON is written directly to disk, bypassing SaveToJSON and the cache, and
        /// MapLoading is then loaded so the file is read again.
        /// </summary>
        public static void UnlockAllStatic()
        {
            int[] indexesLevels = Enumerable.Range(1, 270).ToArray();
            int[] indexesCities = Enumerable.Range(0, Enum.GetValues(typeof(City)).Length).ToArray();
            ProgressFile file = new ProgressFile(indexesCities, indexesLevels);

            System.IO.File.WriteAllText(Application.persistentDataPath + "/ProgressFile.json",
                JsonUtility.ToJson(file, true));
            SceneManager.LoadScene("MapLoading");
        }

        /// <summary>
        /// Removes only the progress file and the notFirstStart key. Map position, city and bonus
        /// keys are left in place.
        /// </summary>
        public void ResetProgress()
        {
            string path = Application.persistentDataPath + "/ProgressFile.json";
            if (System.IO.File.Exists(path))
                System.IO.File.Delete(path);

            PlayerPrefs.DeleteKey("notFirstStart");
            SceneManager.LoadScene("MapLoading");
        }

        /// <summary>
        /// Opens the level one above the highest open index, so open levels 1 to 12 give 13. Max
        /// throws on an empty sequence, so at least one level must already be open.
        /// </summary>
        public void OpenNextLevel()
        {
            ProgressFile progressFile = ReadProgressFileFromJSON();
            if (progressFile.AddOpened(new[] { progressFile.openLevelIndexes.Max() + 1 }))
            {
                progressFile.SaveToJSON();
            }

            SerializeManager.progressFile = progressFile;

            SceneManager.LoadScene("MapLoading");
        }


        /// <summary>
        /// Clears the map, city and first-start keys as well as the file, sets a reset marker, and
        /// loads MainLoading instead of MapLoading.
        /// </summary>
        public void ResetProgressFull()
        {
            PlayerPrefs.DeleteKey("lastSeenCity");
            PlayerPrefs.DeleteKey("LastMapPositionX");
            PlayerPrefs.DeleteKey("LastMapPositionY");
            PlayerPrefs.DeleteKey("LastMapScale");
            PlayerPrefs.DeleteKey("pawGiven");
            PlayerPrefs.DeleteKey("notFirstStart");
            PlayerPrefs.DeleteKey("CityIndex");

            string path = Application.persistentDataPath + "/ProgressFile.json";
            if (System.IO.File.Exists(path))
                System.IO.File.Delete(path);

            PlayerPrefs.SetInt("oldPlayerWasResetted", 1);
            SceneManager.LoadScene("MainLoading");
        }

        /// <summary>
        /// Works on the cached file rather than a reload, and keeps only the best score for each
        /// level. For example, an old score of 120 survives a new score of 90. A score of 0 is also
        /// logged as a defeat whether or not a history entry already existed.
        /// </summary>
        public static void AddAndSaveNewLevelHistory(LevelHistory levelHistory)
        {
            if (progressFile == null)
                return;
            if (!ContainsHistory(levelHistory.index))
            {
                progressFile.AddHistory(levelHistory);
            }
            else
            {
                // ContainsHistory was called without onlyVictory, so any existing entry reaches
                // this branch, defeats included.
                int oldScore = progressFile.GetLevelHistoryByIndex(levelHistory.index).score;
                if (oldScore < levelHistory.score)
                    progressFile.ReplaceHistory(levelHistory);
            }

            if (levelHistory.score == 0)
                progressFile.AddDefeat(levelHistory);

            if (isFinalLevel && isBonusCityLevel)
            {
                // Ending the last bonus-city level resets its progress in the cache, which the
                // save below writes.
                progressFile.ResetBonusCityProgress(30);
            }

            progressFile.SaveToJSON();
        }

        /// <summary>
        /// These one-line queries delegate to the cache and need Awake to have loaded it.
        /// </summary>
        public static bool ContainsCity(int indexCity) => progressFile.ContainsCity(indexCity);
        
        public static bool ContainsHistory(int levelIndex, bool onlyVictory = false) =>
            progressFile.ContainsHistory(levelIndex, onlyVictory);

        public static bool ContainsHistoryForCurrentLevel(bool onlyVictory = false) =>
            ContainsHistory(levelIndex, onlyVictory);

        /// <summary>
        /// Only a victorious history entry supplies stars. A level that was only lost, or never
        /// played, gives 0.
        /// </summary>
        public static int GetStarsCountFromHistory(int levelIndex)
        {
            if (ContainsHistory(levelIndex, true))
                return progressFile.GetLevelHistoryByIndex(levelIndex).stars;
            return 0;
        }

        public static int GetStarsCountFromHistory() => GetStarsCountFromHistory(levelIndex);

        /// <summary>
        /// Returns the last element of the array rather than its maximum, and 0 when no level is
        /// open.
        /// </summary>
        public static int GetLastOpenedIndex()
        {
            if (progressFile.openLevelIndexes.Length > 0)
            {
                return progressFile.openLevelIndexes[progressFile.openLevelIndexes.Length - 1];
            }

            return 0;
        }

        /// <summary>
        /// Clamps the largest open city to the last City value. For example, open cities [0, 1, 5]
        /// with four City values give min(5, 3) = 3.
        /// </summary>
        public static int GelLastOpenedCityIndex()
        {
            if (progressFile.openCitiesIndexes.Length > 0)
            {
                return Mathf.Min(progressFile.openCitiesIndexes.Max(), Enum.GetValues(typeof(City)).Length - 1);
            }

            return 0;
        }

        /// <summary>
        /// Loads the cache, then seeds MaxDefeatsCountOnOneLevel from the loaded history only when
        /// that key does not exist yet.
        /// </summary>
        private void Awake()
        {
            progressFile = ReadProgressFileFromJSON();
            
            if (!PlayerPrefs.HasKey("MaxDefeatsCountOnOneLevel"))
                PlayerPrefs.SetInt("MaxDefeatsCountOnOneLevel", GetMaxCountOfDefeats());
        }

        /// <summary>
        /// Loads the cache itself when it is still null, because this can be called before Awake.
        /// It then reports the last opened level index.
        /// </summary>
        public static void D2DSetCurrentUserLevel()
        {
            if (progressFile == null)
                progressFile = ReadProgressFileFromJSON();

            Analytics.CurrentLevel(GetLastOpenedIndex());
        }


        /// <summary>
        /// Runs after Awake, so the cache used by the achievement pass is already loaded.
        /// </summary>
        private void Start()
        {
            FirstStartOpenCityAchievements();
        }

        /// <summary>
        /// Returns the highest defeatCount across all level histories, or 0 when there is no
        /// history.
        /// </summary>
        private int GetMaxCountOfDefeats()
        {
            if (progressFile == null || progressFile.levelsHistory == null || progressFile.levelsHistory.Length == 0)
                return 0;

            return progressFile.levelsHistory.Max(x => x.defeatCount);
        }

        /// <summary>
        /// Runs once per install, guarded by the NewAchievementsWereGiven key. The loop stops one
        /// short of the array's end, so open cities [0, 1, 2] grant achievements for 0 and 1 only.
        /// Every history entry is then passed to AddThreeStarHistory, and the file is saved before
        /// the flag is set.
        /// </summary>
        private void FirstStartOpenCityAchievements()
        {
            if (!PlayerPrefs.HasKey("NewAchievementsWereGiven"))
            {
                for (int i = 0; i < progressFile.openCitiesIndexes.Length - 1; i++)
                {
                    if (i >= 0 && i < Enum.GetValues(typeof(City)).Length)
                    {
                        AchievementsSystem.instance.OpenCityAchievement((City) progressFile.openCitiesIndexes[i]);
                    }
                }

                if (progressFile.levelsHistory != null)
                    for (int i = 0; i < progressFile.levelsHistory.Length; i++)
                    {
                        progressFile.AddThreeStarHistory(progressFile.levelsHistory[i]);
                    }

                progressFile.SaveToJSON();
                PlayerPrefs.SetInt("NewAchievementsWereGiven", 1);
            }
        }

        /// <summary>
        /// Both remaining queries read the cache, and the defeat count uses the levelIndex set by
        /// SetLevelIndex.
        /// </summary>
        public static bool LevelIsOpen(int index)
        {
            return progressFile.LevelIsOpen(index);
        }

        public static int GetDefeatsCountForCurrentLevel()
        {
            return progressFile.GetDefeatsCountForLevel(levelIndex);
        }
    }
}
