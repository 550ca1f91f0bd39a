/*
 * Keeps the player's level progress: which levels and cities are open, which levels earned three
 * stars, and a per-level history of score, stars and defeats. The arrays are fixed-size, so each
 * add builds a copy one element larger and swaps it in, and anyone holding the old array does not
 * see the change. AddHistory and ReplaceHistory both feed three-star bookkeeping through
 * AddThreeStarHistory, which can open an achievement, and AddNextCity also reports to
 * AchievementsSystem. Nothing is written to disk until SaveToJSON, except that
 * CheckForLockedCities saves by itself when it removes a city.
 */
using UnityEngine;
using System;
using System.IO;
using RenriLia.Services;
using System.Collections.Generic;
using RenriLia.Game;
using System.Linq;

namespace RenriLia.Data.Serializable
{
    /// <summary>
    /// Saved as JSON through JsonUtility. The constructor leaves levelsHistory null until the first
    /// AddHistory; ContainsHistory, AddHistory and ResetBonusCityProgress allow for that.
    /// </summary>
    [System.Serializable]
    public class ProgressFile
    {
        public int[] openLevelIndexes;
        public int[] openCitiesIndexes;
        public int[] threeStarIndexes;
        public LevelHistory[] levelsHistory;

        /// <summary>
        /// The params array becomes openLevelIndexes and cityIndexes is stored as passed; neither
        /// array is copied.
        /// </summary>
        public ProgressFile(int[] cityIndexes, params int[] levelIndexes)
        {
            openLevelIndexes = levelIndexes;
            openCitiesIndexes = cityIndexes;
            threeStarIndexes = new int[0];
        }

        /// <summary>
        /// Reports the last currently open city to the achievement system, then appends last + 1;
        /// for [0, 1, 2] the result is [0, 1, 2, 3]. It relies on openCitiesIndexes being
        /// non-empty.
        /// </summary>
        public void AddNextCity()
        {
            AchievementsSystem.instance.OpenCityAchievement((City)openCitiesIndexes[openCitiesIndexes.Length - 1]);

            int[] newArray = new int[openCitiesIndexes.Length + 1];

            for(int i = 0; i < openCitiesIndexes.Length; i++)
            {
                newArray[i] = openCitiesIndexes[i];
            }

            newArray[openCitiesIndexes.Length] = newArray[openCitiesIndexes.Length - 1] + 1;

            openCitiesIndexes = newArray;
        }

        /// <summary>
        /// Returns false for null input or when every index is already open, and leaves the array
        /// untouched in that case. New indexes are appended in input order. With open [1, 2] and
        /// input [2, 3, 3] the result is [1, 2, 3, 3], because repeats inside the input are checked
        /// only against the old array.
        /// </summary>
        public bool AddOpened(int[] levelIndexes)
        {
            if (levelIndexes != null)
            {
                List<int> resultToAdd = new List<int>();

                for (int i = 0; i < levelIndexes.Length; i++)
                {
                    if (!ContainsOpened(levelIndexes[i]))
                    {
                        resultToAdd.Add(levelIndexes[i]);
                    }
                }

                if (resultToAdd.Count == 0)
                {
                    return false;
                }

                int[] newArray = new int[openLevelIndexes.Length + resultToAdd.Count];

                for (int i = 0; i < openLevelIndexes.Length; i++)
                {
                    newArray[i] = openLevelIndexes[i];
                }

                int additionalIndex = 0;

                for (int i = openLevelIndexes.Length; i < newArray.Length; i++)
                {
                    newArray[i] = resultToAdd[additionalIndex];
                    additionalIndex++;
                }

                openLevelIndexes = newArray;

                return true;
            }

            return false;
        }

        public bool ContainsCity(int indexCity)
        {
            return Array.IndexOf(openCitiesIndexes, indexCity) > -1;
        }

        private bool ContainsOpened(int levelIndex)
        {
            return Array.IndexOf(openLevelIndexes, levelIndex) > -1;
        }

        /// <summary>
        /// With onlyVictory set, an entry counts only if its score is above zero.
        /// </summary>
        public bool ContainsHistory(int levelIndex, bool onlyVictory = false)
        {
            if (levelsHistory != null)
            {
                for (int i = 0; i < levelsHistory.Length; i++)
                {
                    if (levelsHistory[i].index == levelIndex)
                    {
                        if (!onlyVictory || levelsHistory[i].score > 0)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Appends without checking for an existing entry with the same index; ReplaceHistory
        /// updates an existing entry instead.
        /// </summary>
        public void AddHistory(LevelHistory levelHistory)
        {
            LevelHistory[] newHist = levelsHistory != null ? new LevelHistory[levelsHistory.Length + 1] : new LevelHistory[1];

            for (int i = 0; i < newHist.Length; i++)
            {
                if (i == newHist.Length - 1)
                {
                    newHist[i] = levelHistory;
                }
                else
                {
                    newHist[i] = levelsHistory[i];
                }
            }

            levelsHistory = newHist;

            AddThreeStarHistory(levelHistory);
        }

        /// <summary>
        /// Copies score and stars into the stored entry in place. An entry for that index must
        /// already exist, because the lookup returns null otherwise.
        /// </summary>
        public void ReplaceHistory(LevelHistory newLevelHistory)
        {
            LevelHistory levelHistory = GetLevelHistoryByIndex(newLevelHistory.index);
            levelHistory.score = newLevelHistory.score;
            levelHistory.stars = newLevelHistory.stars;
            // additional check for 3 star results
            AddThreeStarHistory(levelHistory);
        }

        /// <summary>
        /// Records only three-star results, each level at most once. The achievement opens when the
        /// count equals the configured total exactly, so it fires once as the list grows.
        /// </summary>
        public void AddThreeStarHistory(LevelHistory levelHistory)
        {
            if (levelHistory.stars == 3)
            {
                if (Array.IndexOf(threeStarIndexes, levelHistory.index) == -1)
                {
                    int[] threeStarsArray = new int[threeStarIndexes.Length + 1];
                    for(int i = 0; i < threeStarsArray.Length; i++)
                    {
                        threeStarsArray[i] = i == threeStarsArray.Length - 1 ? levelHistory.index : threeStarIndexes[i];
                    }
                    threeStarIndexes = threeStarsArray;

                    if (threeStarIndexes.Length == AchievementsSystem.instance.settings.ThreeStarLevelsCollectCount)
                    {
                        AchievementsSystem.instance.OpenAchievement(AchievementType.ThreeStarLevelsCollect);
                    }
                }
            }
        }

        /// <summary>
        /// Needs an existing entry, like ReplaceHistory. It also raises the global
        /// MaxDefeatsCountOnOneLevel PlayerPrefs value, read with default 0, whenever this level's
        /// count exceeds it.
        /// </summary>
        public void AddDefeat(LevelHistory newLevelHistory)
        {
            LevelHistory levelHistory = GetLevelHistoryByIndex(newLevelHistory.index);
            levelHistory.defeatCount++;

            if (levelHistory.defeatCount > PlayerPrefs.GetInt("MaxDefeatsCountOnOneLevel"))
            {
                PlayerPrefs.SetInt("MaxDefeatsCountOnOneLevel", levelHistory.defeatCount);
            }
        }

        /// <summary>
        /// ContainsHistory handles a null levelsHistory, so the loop below runs only when the array
        /// exists and holds a match.
        /// </summary>
        public LevelHistory GetLevelHistoryByIndex(int levelIndex)
        {
            if (ContainsHistory(levelIndex))
            {
                for (int i = 0; i < levelsHistory.Length; i++)
                {
                    if (levelsHistory[i].index == levelIndex)
                    {
                        return levelsHistory[i];
                    }
                }

                return null;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Overwrites ProgressFile.json in the persistent data path with indented JSON of the
        /// public fields.
        /// </summary>
        public void SaveToJSON()
        {
            File.WriteAllText(Application.persistentDataPath + "/ProgressFile.json", JsonUtility.ToJson(this, true));
        }

        /// <summary>
        /// List.Remove drops only the first occurrence of 7 and of 8, and the file is saved only if
        /// something was removed.
        /// </summary>
        public void CheckForLockedCities()
        {
            List<int> citiesList = new List<int>(openCitiesIndexes);
            bool isWontonRemoved = citiesList.Remove(7);
            bool isPorkRemoved = citiesList.Remove(8);

            if (isWontonRemoved || isPorkRemoved)
            {
                openCitiesIndexes = citiesList.ToArray();

                SaveToJSON();
            }
        }

        /// <summary>
        /// Public linear-search counterpart of ContainsOpened.
        /// </summary>
        public bool LevelIsOpen(int index)
        {
            for(int i = 0; i < openLevelIndexes.Length; i++)
            {
                if(openLevelIndexes[i] == index)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Levels with no history report zero defeats.
        /// </summary>
        public int GetDefeatsCountForLevel(int levelIndex)
        {
            LevelHistory lvlHistory = GetLevelHistoryByIndex(levelIndex);
            return lvlHistory != null ? lvlHistory.defeatCount : 0;
        }

        /// <summary>
        /// Clears progress for bonusCityLevelsCount levels numbered upward from 1001, then reopens
        /// 1001 alone. With a count of 3, levels 1001, 1002 and 1003 leave the open, three-star and
        /// history lists, and 1001 is appended back at the end of the open list.
        /// </summary>
        public void ResetBonusCityProgress(int bonusCityLevelsCount)
        {
            int indexToRemove = 1001;

            List<int> tempOpenLevels = openLevelIndexes.ToList<int>();
            List<int> tempThreeStarLevels = threeStarIndexes.ToList<int>();
            List<LevelHistory> tempLevelHistories = levelsHistory != null ? levelsHistory.ToList<LevelHistory>() : new List<LevelHistory>();

            for (int i = 0; i < bonusCityLevelsCount; i++)
            {
                tempOpenLevels.Remove(indexToRemove);
                tempThreeStarLevels.Remove(indexToRemove);
                // The lookup reads the unchanged field, not the temporary list. With no entry it
                // returns null, and Remove(null) removes nothing. Each Remove drops one occurrence
                // only.
                tempLevelHistories.Remove(GetLevelHistoryByIndex(indexToRemove));

                indexToRemove++;
            }

            tempOpenLevels.Add(1001);

            openLevelIndexes = tempOpenLevels.ToArray();
            threeStarIndexes = tempThreeStarLevels.ToArray();
            levelsHistory = tempLevelHistories.ToArray();
        }
    }
}
