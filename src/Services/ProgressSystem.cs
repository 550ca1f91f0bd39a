using System.Collections;
using System.Threading.Tasks;
using Firebase.Database;
using RenriLia.Data;
using RenriLia.Data.Serializable;
using RenriLia.Debug;
using RenriLia.Game;
using UnityEngine;

namespace RenriLia.Services
{
    /// <summary>
    /// Persistent singleton that counts the time played (the PlayerPrefs key "timePlayedInSeconds")
    /// and keeps the whole progress in the cloud: it packs the local files and PlayerPrefs into one
    /// FullProgress, sends it to the signed-in player's place in the database, and takes it back
    /// in place of the local progress.
    /// </summary>
    [DisallowMultipleComponent]
    public class ProgressSystem : MonoBehaviour
    {
        public static ProgressSystem instance;

        private const string timePlayedKey = "timePlayedInSeconds";

        /// <summary>
        /// Real time since startup at which the seconds not yet added to the played time begin.
        /// Real time keeps counting while the game is paused with a time scale of zero.
        /// </summary>
        private float countingStartTime;

        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
                DontDestroyOnLoad(gameObject);
                countingStartTime = Time.realtimeSinceStartup;
            }
            else
            {
                DestroyImmediate(gameObject);
            }
        }

        /// <summary>
        /// Time spent with the application in the background is not played time.
        /// </summary>
        private void OnApplicationPause(bool pauseStatus)
        {
            if (pauseStatus)
            {
                ResetTime();
            }
            else
            {
                countingStartTime = Time.realtimeSinceStartup;
            }
        }

        private void OnApplicationQuit()
        {
            ResetTime();
        }

        /// <summary>
        /// Adds the whole seconds counted since the last reset to the played time and counts on
        /// from there; the part of a second left over is kept for the next reset.
        /// </summary>
        public void ResetTime()
        {
            int seconds = (int) (Time.realtimeSinceStartup - countingStartTime);
            if (seconds <= 0)
            {
                return;
            }

            countingStartTime += seconds;

            int oldTimePlayed = PlayerPrefs.GetInt(timePlayedKey, 0);
            int timePlayed = oldTimePlayed + seconds;
            PlayerPrefs.SetInt(timePlayedKey, timePlayed);

            int timeToSpend = AchievementsSystem.instance.settings.TimeSpentCountInSeconds;
            if (oldTimePlayed < timeToSpend && timePlayed >= timeToSpend)
            {
                AchievementsSystem.instance.OpenAchievement(AchievementType.TimeSpent);
            }
        }

        /// <summary>
        /// True when the time played on this device is bigger than the given cloud time.
        /// </summary>
        public bool LocalTimeIsBigger(int playedTime)
        {
            return PlayerPrefs.GetInt(timePlayedKey, 0) > playedTime;
        }

        /// <summary>
        /// The side that has been played longer wins: a bigger local time is sent to the cloud, a
        /// bigger cloud time replaces the local progress. -1, the cloud time not read, changes
        /// nothing.
        /// </summary>
        public IEnumerator ComparePlayedTime(int playedTime)
        {
            if (playedTime == -1)
            {
                yield break;
            }

            ResetTime();
            Container<bool> successContainer = new Container<bool>(false);

            if (LocalTimeIsBigger(playedTime))
            {
                yield return StartCoroutine(SaveAndSendProgress(successContainer));
            }
            else if (PlayerPrefs.GetInt(timePlayedKey, 0) < playedTime)
            {
                yield return StartCoroutine(GetAndReplace(successContainer));
            }
        }

        /// <summary>
        /// Sends the whole local progress to the signed-in player's place in the database, in place
        /// of what was there.
        /// </summary>
        public IEnumerator SaveAndSendProgress(Container<bool> successContainer)
        {
            string playerID = FirebaseSystem.instance.GetPlayerID();
            if (playerID == null)
            {
                successContainer.Value = false;
                yield break;
            }

            ResetTime();
            string json = JsonUtility.ToJson(GetFullProgress());

            Task writeTask = FirebaseDatabase.DefaultInstance.GetReference(GetProgressPath(playerID)).SetRawJsonValueAsync(json);
            yield return new WaitUntil(() => writeTask.IsCompleted);

            successContainer.Value = !writeTask.IsFaulted && !writeTask.IsCanceled;
            DebugControlled.Log("Database : progress " + (successContainer.Value ? "was sent" : "was not sent"));
        }

        /// <summary>
        /// Takes the signed-in player's progress from the database and writes it over the local
        /// files and PlayerPrefs. Fails when nothing is saved there. What the loaded scenes already
        /// read stays until they load again.
        /// </summary>
        public IEnumerator GetAndReplace(Container<bool> successContainer)
        {
            string playerID = FirebaseSystem.instance.GetPlayerID();
            if (playerID == null)
            {
                successContainer.Value = false;
                yield break;
            }

            Task<DataSnapshot> readTask = FirebaseDatabase.DefaultInstance.GetReference(GetProgressPath(playerID)).GetValueAsync();
            yield return new WaitUntil(() => readTask.IsCompleted);

            FullProgress fullProgress = null;
            if (!readTask.IsFaulted && !readTask.IsCanceled && readTask.Result.Exists)
            {
                fullProgress = JsonUtility.FromJson<FullProgress>(readTask.Result.GetRawJsonValue());
            }

            if (fullProgress == null || fullProgress.playerPrefs == null || fullProgress.progressFile == null)
            {
                DebugControlled.Log("Database : progress was not received");
                successContainer.Value = false;
                yield break;
            }

            ReplaceLocalProgress(fullProgress);
            DebugControlled.Log("Database : progress was received and replaced");
            successContainer.Value = true;
        }

        /// <summary>
        /// Where the player's progress lives in the database.
        /// </summary>
        internal static string GetProgressPath(string playerID)
        {
            return "users/" + playerID + "/fullProgress";
        }

        private FullProgress GetFullProgress()
        {
            PlayerPrefsSerializable playerPrefs = new PlayerPrefsSerializable();
            playerPrefs.AutoGet();

            return new FullProgress
            {
                playerPrefs = playerPrefs,
                progressFile = Configurations.GetProgressFile(),
                dailyRewardHistory = Configurations.GetDailyRewardHistory(),
                tutorCatHistory = Configurations.GetTutorCatHistory(),
                catTapProgress = Configurations.GetCatTapDailyProgress(),
                starCollectProgress = Configurations.GetStarCollectDailyProgress(),
                firstAttemptProgress = Configurations.GetFirstAttemptDailyProgress(),
                superCatCatalog = Configurations.GetSuperCatCatalogHistory(),
                timePlayedInSeconds = PlayerPrefs.GetInt(timePlayedKey, 0),
                promoHistory = Configurations.GetPromoHistory(),
                bonusHistory = Configurations.GetBonusHistory()
            };
        }

        private void ReplaceLocalProgress(FullProgress fullProgress)
        {
            fullProgress.playerPrefs.SaveToLocal();
            fullProgress.progressFile.SaveToJSON();
            fullProgress.dailyRewardHistory?.SaveToJSON();
            fullProgress.tutorCatHistory?.SaveToJSON();
            fullProgress.catTapProgress?.SaveToJSON();
            fullProgress.starCollectProgress?.SaveToJSON();
            fullProgress.firstAttemptProgress?.SaveToJSON();
            fullProgress.superCatCatalog?.SaveToJSON();
            fullProgress.promoHistory?.SaveToJSON();
            fullProgress.bonusHistory?.SaveToJSON();

            // The cloud's played time replaces the local one, and counting starts again from now.
            PlayerPrefs.SetInt(timePlayedKey, fullProgress.timePlayedInSeconds);
            countingStartTime = Time.realtimeSinceStartup;
            PlayerPrefs.Save();
        }
    }
}
