/*
 * Loads game data through Unity's JsonUtility: level and common settings come from TextAssets
 * under a Resources folder, while player progress and the per-feature history records are read
 * from JSON files in Application.persistentDataPath. Nothing is cached, so every call reads and
 * parses again and returns a new object. The file loaders differ in what they do when no file
 * exists. The progress loader writes a fresh file. The three daily-task loaders and the
 * daily-reward loader return null. The five history loaders build a default and call its
 * SaveToJSON before returning it.
 */
using System.IO;
using UnityEngine;
using RenriLia.Data.Serializable;
using RenriLia.Miscellaneous.DailyReward;
using RenriLia.Miscellaneous.DailyTasks;
using RenriLia.Miscellaneous.SuperCats;
using RenriLia.Game.Bonuses;
using RenriLia.Data.Promo;
using RenriLia.Miscellaneous;

namespace RenriLia.Data
{
    public static class Configurations 
    {
        /// <summary>
        /// Если уровень -1, то возвращает тестовые настройки уровня
        /// </summary>
        public static LevelSettings GetLevelSettings(int levelIndex) 
        {
            string json;
            // Any index of 0 or below, not only -1, falls back to Level_default. A positive index
            // n loads the TextAsset named Level_n: 7 reads Level_7, which must exist under
            // Resources for its text to be read.
            if (levelIndex > 0) json = Resources.Load<TextAsset>($"Level_{levelIndex}").text;
            else json = Resources.Load<TextAsset>("Level_default").text;
            // JsonUtility fills only the serialized fields of LevelSettings that appear in the
            // JSON; absent ones keep their default values.
            return JsonUtility.FromJson<LevelSettings>(json);
        }
        /// <summary>
        /// Parses the CommonSettings TextAsset anew on each call; DataManager calls it once in
        /// Awake and keeps the returned object for the rest of the session.
        /// </summary>
        public static CommonSettings GetCommonSettings() 
        {
            string json = Resources.Load<TextAsset>("CommonSettings").text;
            return JsonUtility.FromJson<CommonSettings>(json);
        }
       
        /// <summary>
        /// Unlike the other file loaders here, this one never returns null: it repairs or creates
        /// the file as needed.
        /// </summary>
        public static ProgressFile GetProgressFile() 
        {
            // The path is built by plain concatenation with a forward slash, which .NET file calls
            // accept on every platform Unity targets.
            string filePath = Application.persistentDataPath + "/ProgressFile.json";

            string json = null;
            if (File.Exists(filePath))
            {
                json = File.ReadAllText(filePath);
            }
            // Testing for empty text, not just null, sends a zero-length file to the default
            // branch, which overwrites it.
            if (!string.IsNullOrEmpty(json))
            {
                ProgressFile progressFile = JsonUtility.FromJson<ProgressFile>(json);

                // A file read without openCitiesIndexes gets a one-entry array holding 0. The
                // repaired object is saved back pretty-printed, so later loads skip this step.
                if (progressFile.openCitiesIndexes == null)
                {
                    progressFile.openCitiesIndexes = new int[1];
                    var newJson = JsonUtility.ToJson(progressFile, true);
                    File.WriteAllText(filePath, newJson);
                }

                return progressFile;
            }
            else
            {
                // A first launch, or an empty file left by a crash while saving, writes a fresh
                // file at once, so the next call takes the read branch. The second array starts at
                // one entry holding 1.
                ProgressFile progressFile = new ProgressFile(new int[1], new int[] {1});
                var newJson = JsonUtility.ToJson(progressFile, true);
                File.WriteAllText(filePath, newJson);
                return progressFile;
            }
        }

        /// <summary>
        /// Returns null while the file does not exist. No file is created here, so callers must
        /// handle null for as long as it is absent.
        /// </summary>
        public static CatTapProgress GetCatTapDailyProgress()
        {
            string filePath = Application.persistentDataPath + "/CatTapDailyTaskProgress.json";

            string json = null;
            if (File.Exists(filePath))
            {
                json = File.ReadAllText(filePath);
            }
            // Unlike GetProgressFile, an existing but empty file is still handed to JsonUtility.
            if (json != null)
            {
                return JsonUtility.FromJson<CatTapProgress>(json);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Same null-when-absent rule as the cat-tap loader, for the first-attempt task file.
        /// </summary>
        public static FirstAttemptProgress GetFirstAttemptDailyProgress()
        {
            string filePath = Application.persistentDataPath + "/FirstAttemptDailyTaskProgress.json";

            string json = null;
            if (File.Exists(filePath))
            {
                json = File.ReadAllText(filePath);
            }
            if (json != null)
            {
                return JsonUtility.FromJson<FirstAttemptProgress>(json);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Same null-when-absent rule, for the star-collect task file.
        /// </summary>
        public static StarCollectProgress GetStarCollectDailyProgress()
        {
            string filePath = Application.persistentDataPath + "/StarCollectDailyTaskProgress.json";

            string json = null;
            if (File.Exists(filePath))
            {
                json = File.ReadAllText(filePath);
            }
            if (json != null)
            {
                return JsonUtility.FromJson<StarCollectProgress>(json);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns null while DailyRewardHistory.json is absent; nothing is written here.
        /// </summary>
        public static DailyRewardHistory GetDailyRewardHistory() 
        {
            string filePath = Application.persistentDataPath + "/DailyRewardHistory.json";

            string json = null;
            if (File.Exists(filePath))
            {
                json = File.ReadAllText(filePath);
            }
            if (json != null)
            {
                return JsonUtility.FromJson<DailyRewardHistory>(json);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Never returns null. A missing file, or JSON that parses to null, yields a new
        /// SuperCatCatalog, and SaveToJSON is called on it before it is returned.
        /// </summary>
        public static SuperCatCatalog GetSuperCatCatalogHistory() 
        {
            string filePath = Application.persistentDataPath + "/SuperCatCatalog.json";

            string json = null;
            if (File.Exists(filePath))
            {
                json = File.ReadAllText(filePath);
            }
            if (json != null)
            {
                SuperCatCatalog loadedCatalog = JsonUtility.FromJson<SuperCatCatalog>(json);
                // Checking the parse result lets a file whose text parses to null fall back the
                // same way as a missing one.
                if (loadedCatalog != null)
                    return loadedCatalog;
                else
                {
                    SuperCatCatalog superCatCatalog = new SuperCatCatalog();
                    superCatCatalog.SaveToJSON();
                    return superCatCatalog;
                }
            }
            else
            {
                SuperCatCatalog superCatCatalog = new SuperCatCatalog();
                superCatCatalog.SaveToJSON();
                return superCatCatalog;
            }
        }

        /// <summary>
        /// Same create-and-save fallback as the super-cat catalog, for TutorCatHistory.
        /// </summary>
        public static TutorCatHistory GetTutorCatHistory()
        {
            string filePath = Application.persistentDataPath + "/TutorCatHistory.json";

            string json = null;
            if (File.Exists(filePath))
            {
                json = File.ReadAllText(filePath);
            }
            if (json != null)
            {
                TutorCatHistory tutorCatHistory = JsonUtility.FromJson<TutorCatHistory>(json);
                if (tutorCatHistory != null)
                    return tutorCatHistory;
                else
                {
                    TutorCatHistory tutorCat = new TutorCatHistory();
                    tutorCat.SaveToJSON();
                    return tutorCat;
                }
            }
            else
            {
                TutorCatHistory tutorCat = new TutorCatHistory();
                tutorCat.SaveToJSON();
                return tutorCat;
            }
        }

        /// <summary>
        /// Same fallback pattern, for RateGameHistory.
        /// </summary>
        public static RateGameHistory GetRateGameHistory()
        {
            string filePath = Application.persistentDataPath + "/RateGameHistory.json";

            string json = null;
            if (File.Exists(filePath))
            {
                json = File.ReadAllText(filePath);
            }
            if (json != null)
            {
                RateGameHistory rateGameHistory = JsonUtility.FromJson<RateGameHistory>(json);
                if (rateGameHistory != null)
                    return rateGameHistory;
                else 
                {
                    RateGameHistory rateGame = new RateGameHistory();
                    rateGame.SaveToJSON();
                    return rateGame;
                }
            }
            else
            {
                RateGameHistory rateGame = new RateGameHistory();
                rateGame.SaveToJSON();
                return rateGame;
            }
        }

        /// <summary>
        /// Same fallback pattern, for PromoHistory; the default is built with its parameterless
        /// constructor.
        /// </summary>
        public static PromoHistory GetPromoHistory()
        {
            string filePath = Application.persistentDataPath + "/PromoHistory.json";

            string json = null;
            if (File.Exists(filePath))
            {
                json = File.ReadAllText(filePath);
            }
            if (json != null)
            {
                PromoHistory promoHistory = JsonUtility.FromJson<PromoHistory>(json);
                if (promoHistory != null)
                    return promoHistory;
                else
                {
                    PromoHistory promoItemsClaimedHistory = new PromoHistory();
                    promoItemsClaimedHistory.SaveToJSON();
                    return promoItemsClaimedHistory;
                }
            }
            else
            {
                PromoHistory promoItemsClaimedHistory = new PromoHistory();
                promoItemsClaimedHistory.SaveToJSON();
                return promoItemsClaimedHistory;
            }
        }

        /// <summary>
        /// Same fallback pattern, for BonusHistory, the last of the five loaders that never return
        /// null.
        /// </summary>
        public static BonusHistory GetBonusHistory()
        {
            string filePath = Application.persistentDataPath + "/BonusHistory.json";

            string json = null;
            if (File.Exists(filePath))
            {
                json = File.ReadAllText(filePath);
            }
            if (json != null)
            {
                BonusHistory bonusHistory = JsonUtility.FromJson<BonusHistory>(json);
                if (bonusHistory != null)
                    return bonusHistory;
                else
                {
                    BonusHistory bonusClaimedHistory = new BonusHistory();
                    bonusClaimedHistory.SaveToJSON();
                    return bonusClaimedHistory;
                }
            }
            else
            {
                BonusHistory bonusClaimedHistory = new BonusHistory();
                bonusClaimedHistory.SaveToJSON();
                return bonusClaimedHistory;
            }
        }
    }
}
