using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Firebase.Analytics;
using Firebase.Auth;
using Firebase.Database;
using Firebase.RemoteConfig;
using RenriLia.Data;
using RenriLia.Debug;
using RenriLia.Game;
using RenriLia.Testing;
using UnityEngine;
using static RenriLia.Services.AnalyticsParameters;

namespace RenriLia.Services
{
    /// <summary>
    /// Persistent singleton over Firebase: analytics events (also sent to DevToDev), the remote
    /// config fetch, the sign-in of the player, the player's saved played time in the database and
    /// the testers' level data. Events wait in a queue until SendEvents, which the loading screens
    /// call, unless DebugSettings.fastEventSending sends each at once.
    /// </summary>
    [DisallowMultipleComponent]
    public class FirebaseSystem : MonoBehaviour
    {
        public enum FirebaseAuthProvider
        {
            None,
            Google,
            Facebook
        }

        /// <summary>
        /// One logged event waiting to be sent.
        /// </summary>
        private class QueuedEvent
        {
            public string name;
            public OpenParameter[] parameters;
            public bool toD2D;
        }

        /// <summary>
        /// Testing data that could not be sent yet, kept in TestingData.json until a send succeeds.
        /// </summary>
        [Serializable]
        private class PendingTestingData
        {
            public string key;
            public int levelIndex;
            public int version;
            public TestingData data;
        }

        [Serializable]
        private class PendingTestingDataList
        {
            public List<PendingTestingData> items = new List<PendingTestingData>();
        }

        public static FirebaseSystem instance;

        public static event Action OnTestingDataSavedLocal;
        public static event Action OnTestingDataSent;

        public event Action OnRemoteConfigFetched;

        /// <summary>
        /// Set when the remote config fetch has ended, whether it succeeded or not.
        /// </summary>
        public bool RemoteConfigFetchTryWasEnded { get; private set; }

        /// <summary>
        /// The played time in seconds saved in the cloud for the signed-in player: 0 when nothing is
        /// saved there, -1 until CheckPlayedTime has read it.
        /// </summary>
        public int playedTime { get; private set; } = -1;

        public bool isAuthorized
        {
            get { return FirebaseAuth.DefaultInstance.CurrentUser != null; }
        }

        /// <summary>
        /// The provider whose credential signed the player in through Authorize.
        /// </summary>
        public FirebaseAuthProvider CurrentAuthProvider
        {
            get { return isAuthorized ? authProvider : FirebaseAuthProvider.None; }
        }

        private readonly Queue<QueuedEvent> eventQueue = new Queue<QueuedEvent>();
        private FirebaseAuthProvider authProvider = FirebaseAuthProvider.None;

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

        private void Start()
        {
            StartCoroutine(FetchRemoteConfig());
        }

        #region Analytics

        public void LogEvent(AnalyticsEventType type, params OpenParameter[] parameters)
        {
            KeyValuePair<string, OpenParameter[]> analyticsEvent = GetEvent(type, parameters);
            AddEvent(analyticsEvent.Key, analyticsEvent.Value, true);
        }

        public void LogEvent(string name, params OpenParameter[] parameters)
        {
            AddEvent(name, parameters, true);
        }

        public void LogEventWithoutD2D(AnalyticsEventType type, params OpenParameter[] parameters)
        {
            KeyValuePair<string, OpenParameter[]> analyticsEvent = GetEvent(type, parameters);
            AddEvent(analyticsEvent.Key, analyticsEvent.Value, false);
        }

        public void LogEventWithoutD2D(string name, params OpenParameter[] parameters)
        {
            AddEvent(name, parameters, false);
        }

        /// <summary>
        /// Sends every queued event, oldest first.
        /// </summary>
        public void SendEvents()
        {
            while (eventQueue.Count > 0)
            {
                Send(eventQueue.Dequeue());
            }
        }

        private void AddEvent(string name, OpenParameter[] parameters, bool toD2D)
        {
            QueuedEvent queuedEvent = new QueuedEvent { name = name, parameters = parameters, toD2D = toD2D };

            if (DebugControlled.settings.fastEventSending)
            {
                Send(queuedEvent);
            }
            else
            {
                eventQueue.Enqueue(queuedEvent);
            }
        }

        /// <summary>
        /// DevToDev gets the event only while DebugSettings.enableD2DEvents is on, like every other
        /// DevToDev call of the game.
        /// </summary>
        private void Send(QueuedEvent queuedEvent)
        {
            List<Parameter> parameters = new List<Parameter>();
            if (queuedEvent.parameters != null)
            {
                foreach (OpenParameter parameter in queuedEvent.parameters)
                {
                    if (parameter != null)
                    {
                        parameters.Add(parameter);
                    }
                }
            }

            FirebaseAnalytics.LogEvent(queuedEvent.name, parameters.ToArray());
            DebugControlled.Log("FirebaseSystem : " + queuedEvent.name + " " + string.Join(", ", ToStrings(queuedEvent.parameters)));

            if (queuedEvent.toD2D && DebugControlled.settings.enableD2DEvents)
            {
                DevToDev.CustomEventParams customEventParams = new DevToDev.CustomEventParams();
                if (queuedEvent.parameters != null)
                {
                    foreach (OpenParameter parameter in queuedEvent.parameters)
                    {
                        if (parameter != null)
                        {
                            customEventParams.AddParam(parameter.GetName(), parameter.GetValue());
                        }
                    }
                }

                DevToDev.Analytics.CustomEvent(queuedEvent.name, customEventParams);
            }
        }

        #endregion

        #region Remote config

        private IEnumerator FetchRemoteConfig()
        {
            Task fetchTask = FirebaseRemoteConfig.FetchAsync(TimeSpan.Zero);
            yield return new WaitUntil(() => fetchTask.IsCompleted);

            if (fetchTask.IsFaulted || fetchTask.IsCanceled)
            {
                DebugControlled.Log("RemoteConfig : fetch failed");
            }
            else
            {
                FirebaseRemoteConfig.ActivateFetched();
                DebugControlled.Log("RemoteConfig : fetched and activated");
            }

            RemoteConfigFetchTryWasEnded = true;
            OnRemoteConfigFetched?.Invoke();
        }

        #endregion

        #region Authorization and database

        /// <summary>
        /// Signs the player in to Firebase with a Google Play Games id token (or a Facebook access
        /// token), then reads the player's played time from the cloud.
        /// </summary>
        public IEnumerator Authorize(string idToken, Container<bool> successContainer, FirebaseAuthProvider provider = FirebaseAuthProvider.Google)
        {
            Credential credential = provider == FirebaseAuthProvider.Facebook
                ? FacebookAuthProvider.GetCredential(idToken)
                : GoogleAuthProvider.GetCredential(idToken, null);
            Task<FirebaseUser> signInTask = FirebaseAuth.DefaultInstance.SignInWithCredentialAsync(credential);
            yield return new WaitUntil(() => signInTask.IsCompleted);

            if (signInTask.IsFaulted || signInTask.IsCanceled)
            {
                DebugControlled.Log("AuthMethods : Firebase sign-in failed");
                successContainer.Value = false;
                yield break;
            }

            authProvider = provider;
            playedTime = -1;
            DebugControlled.Log("AuthMethods : signed in as " + signInTask.Result.UserId);
            successContainer.Value = true;

            yield return StartCoroutine(CheckPlayedTime(null));
        }

        /// <summary>
        /// Reads the signed-in player's played time from the progress saved in the cloud. Fails
        /// when no one is signed in or the database can't be read.
        /// </summary>
        public IEnumerator CheckPlayedTime(Container<bool> successContainer)
        {
            if (successContainer == null)
            {
                successContainer = new Container<bool>(false);
            }

            string playerID = GetPlayerID();
            if (playerID == null)
            {
                successContainer.Value = false;
                yield break;
            }

            Task<DataSnapshot> readTask = FirebaseDatabase.DefaultInstance
                .GetReference(ProgressSystem.GetProgressPath(playerID)).Child("timePlayedInSeconds").GetValueAsync();
            yield return new WaitUntil(() => readTask.IsCompleted);

            if (readTask.IsFaulted || readTask.IsCanceled)
            {
                DebugControlled.Log("Database : played time was not read");
                successContainer.Value = false;
                yield break;
            }

            DataSnapshot snapshot = readTask.Result;
            playedTime = snapshot.Exists ? Convert.ToInt32(snapshot.Value) : 0;
            DebugControlled.Log("Database : played time in the cloud is " + playedTime);
            successContainer.Value = true;
        }

        /// <summary>
        /// The signed-in player's Firebase id, or null when no one is signed in.
        /// </summary>
        public string GetPlayerID()
        {
            FirebaseUser user = FirebaseAuth.DefaultInstance.CurrentUser;
            return user != null ? user.UserId : null;
        }

        #endregion

        #region Testing data

        /// <summary>
        /// Sends a tester's level data to the database under testingData/level_N/version_M, with
        /// any data an earlier call had to keep. Without a signed-in player or on a failed write
        /// the data is kept in TestingData.json for the next call.
        /// </summary>
        public void SendTestingData(int levelIndex, int version, TestingData testingData)
        {
            PendingTestingDataList pending = ReadPendingTestingData();
            pending.items.Add(new PendingTestingData
            {
                key = DateTime.UtcNow.ToString("yyyyMMddHHmmssfff") + "_" + Guid.NewGuid().ToString("N").Substring(0, 8),
                levelIndex = levelIndex,
                version = version,
                data = testingData
            });
            SavePendingTestingData(pending);

            StartCoroutine(SendPendingTestingData(pending));
        }

        private IEnumerator SendPendingTestingData(PendingTestingDataList pending)
        {
            if (!isAuthorized)
            {
                OnTestingDataSavedLocal?.Invoke();
                yield break;
            }

            while (pending.items.Count > 0)
            {
                PendingTestingData item = pending.items[0];
                Task writeTask = FirebaseDatabase.DefaultInstance
                    .GetReference($"testingData/level_{item.levelIndex}/version_{item.version}/{item.key}")
                    .SetRawJsonValueAsync(JsonUtility.ToJson(item.data));
                yield return new WaitUntil(() => writeTask.IsCompleted);

                if (writeTask.IsFaulted || writeTask.IsCanceled)
                {
                    DebugControlled.Log("Database : testing data was not sent");
                    OnTestingDataSavedLocal?.Invoke();
                    yield break;
                }

                pending.items.RemoveAt(0);
                SavePendingTestingData(pending);
            }

            OnTestingDataSent?.Invoke();
        }

        private static string PendingTestingDataPath
        {
            get { return Application.persistentDataPath + "/TestingData.json"; }
        }

        private static PendingTestingDataList ReadPendingTestingData()
        {
            PendingTestingDataList pending = null;
            if (System.IO.File.Exists(PendingTestingDataPath))
            {
                pending = JsonUtility.FromJson<PendingTestingDataList>(System.IO.File.ReadAllText(PendingTestingDataPath));
            }

            return pending ?? new PendingTestingDataList();
        }

        private static void SavePendingTestingData(PendingTestingDataList pending)
        {
            if (pending.items.Count == 0)
            {
                System.IO.File.Delete(PendingTestingDataPath);
            }
            else
            {
                System.IO.File.WriteAllText(PendingTestingDataPath, JsonUtility.ToJson(pending, true));
            }
        }

        #endregion
    }
}
