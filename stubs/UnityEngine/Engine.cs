// Stand-in for the Unity engine: the player loop that the host and the tests drive, one Frame() at a time.
// Messages are found by reflection; time advances by a fixed simulated step, never by the wall clock.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameStep = 0.02f;

        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeCall> invokes = new List<InvokeCall>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static int loadingDepth;
        static readonly List<GameObject> pendingActivation = new List<GameObject>();

        /// <summary>Runs after FixedUpdate each frame: the physics step (Physics2D hooks itself here).</summary>
        public static event Action PhysicsStep;

        /// <summary>Runs at the start of each frame, before anything else (scene loads hook in here).</summary>
        internal static event Action FrameStart;

        /// <summary>Every exception that a message, coroutine or Invoke threw, as Unity logs them.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        class InvokeCall
        {
            public MonoBehaviour target;
            public string method;
            public float due;
            public float repeat;
        }

        // ---- messages ----

        internal static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            MethodInfo m;
            if (methods.TryGetValue(key, out m))
                return m;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name);
                if (m != null)
                    break;
            }
            methods[key] = m;
            return m;
        }

        static object Call(MonoBehaviour b, string name, params object[] args)
        {
            MethodInfo m = FindMethod(b.GetType(), name);
            if (m == null)
                return null;
            try
            {
                object[] pass = m.GetParameters().Length == 0 ? null : args;
                object result = m.Invoke(b, pass);
                if (result is IEnumerator && (name == "Start" || name == "OnCollisionEnter2D" || name == "OnTriggerEnter2D"))
                    StartCoroutine(b, (IEnumerator)result);
                return result;
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        /// <summary>Sends a message to one behaviour, as Unity's SendMessage and the physics callbacks do.</summary>
        public static void Send(MonoBehaviour b, string name, params object[] args)
        {
            if (b != null && b.gameObject != null && !b.destroyed)
                Call(b, name, args);
        }

        /// <summary>Sends a message to every active behaviour, as Unity sends OnLevelWasLoaded.</summary>
        internal static void Broadcast(string name, params object[] args)
        {
            foreach (MonoBehaviour b in Live())
                if (b.isActiveAndEnabled && b.awoken)
                    Call(b, name, args);
        }

        internal static void Register(MonoBehaviour b)
        {
            behaviours.Add(b);
        }

        internal static void ComponentAdded(Component c)
        {
            var b = c as MonoBehaviour;
            if (b == null || !c.gameObject.activeInHierarchy)
                return;
            if (loadingDepth > 0)
            {
                if (!pendingActivation.Contains(c.gameObject))
                    pendingActivation.Add(c.gameObject);
                return;
            }
            Wake(b);
        }

        static void Wake(MonoBehaviour b)
        {
            if (b.destroyed || !b.gameObject.activeInHierarchy)
                return;
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            if (b.enabledRaw && !b.enabledCalled && !b.destroyed && b.gameObject.activeInHierarchy)
            {
                b.enabledCalled = true;
                Call(b, "OnEnable");
            }
        }

        /// <summary>Awake and OnEnable for every behaviour of a hierarchy that has just become active.</summary>
        internal static void Activate(GameObject go)
        {
            if (loadingDepth > 0)
            {
                if (!pendingActivation.Contains(go))
                    pendingActivation.Add(go);
                return;
            }
            foreach (MonoBehaviour b in go.GetComponentsInChildren<MonoBehaviour>(false))
                Wake(b);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (MonoBehaviour b in go.GetComponentsInChildren<MonoBehaviour>(true))
            {
                if (b.enabledCalled && !b.gameObject.activeInHierarchy)
                {
                    b.enabledCalled = false;
                    Call(b, "OnDisable");
                }
                coroutines.RemoveAll(c => c.owner == b);
            }
        }

        internal static void EnabledChanged(MonoBehaviour b, bool enabled)
        {
            if (enabled)
                Wake(b);
            else if (b.enabledCalled)
            {
                b.enabledCalled = false;
                Call(b, "OnDisable");
            }
        }

        /// <summary>
        /// Objects created inside build() get no Awake until it returns, as a scene's objects are all
        /// loaded with their fields before any Awake runs.
        /// </summary>
        public static void Build(Action build)
        {
            loadingDepth++;
            try
            {
                build();
            }
            finally
            {
                loadingDepth--;
            }
            if (loadingDepth == 0)
            {
                List<GameObject> pending = pendingActivation.ToList();
                pendingActivation.Clear();
                foreach (GameObject go in pending)
                    if (go != null && go.activeInHierarchy)
                        Activate(go);
            }
        }

        /// <summary>Marks an object as an asset (a prefab): it is in no scene and gets no messages; Instantiate copies it.</summary>
        public static GameObject Prefab(GameObject go)
        {
            go.isAsset = true;
            GameObject.All.Remove(go);
            foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
            {
                t.gameObject.isAsset = true;
                GameObject.All.Remove(t.gameObject);
            }
            return go;
        }

        // ---- the frame ----

        public static void Frame()
        {
            Time.Advance(FrameStep);
            if (FrameStart != null)
                FrameStart();
            foreach (MonoBehaviour b in Live())
            {
                if (!b.started && b.isActiveAndEnabled && b.awoken)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            // FixedUpdate and the physics step run exactly once per frame while timeScale is
            // positive; Unity runs them as many times as whole fixed time steps fit into the
            // scaled time that passed, which can be none or several.
            if (Time.timeScale > 0f)
            {
                foreach (MonoBehaviour b in Live())
                    if (b.started && b.isActiveAndEnabled)
                        Call(b, "FixedUpdate");
                if (PhysicsStep != null)
                    PhysicsStep();
            }
            foreach (MonoBehaviour b in Live())
                if (b.started && b.isActiveAndEnabled)
                    Call(b, "Update");
            RunInvokes();
            RunCoroutines();
            foreach (MonoBehaviour b in Live())
                if (b.started && b.isActiveAndEnabled)
                    Call(b, "LateUpdate");
            RunDestroys();
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
                Frame();
        }

        /// <summary>Runs frames until the condition holds; false if it did not within maxFrames.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition())
                    return true;
                Frame();
            }
            return condition();
        }

        static List<MonoBehaviour> Live()
        {
            behaviours.RemoveAll(b => b.destroyed);
            return behaviours.Where(b => b.gameObject != null && !b.gameObject.isAsset).ToList();
        }

        public static void Quit()
        {
            foreach (MonoBehaviour b in Live())
                if (b.isActiveAndEnabled)
                    Call(b, "OnApplicationQuit");
        }

        /// <summary>Destroys every object and forgets all state: a fresh start for the next test.</summary>
        public static void Reset()
        {
            foreach (GameObject go in GameObject.All.ToList())
                if (go != null && go.transform.parent == null)
                    DestroyNow(go);
            GameObject.All.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            pendingActivation.Clear();
            Errors.Clear();
            Time.ResetClock();
            SceneManagement.SceneManager.ResetAll();
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
                throw new NullReferenceException("routine is null");
            var c = new Coroutine(owner, routine);
            if (owner.gameObject != null && !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                c.done = true;
                return c;
            }
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine c in coroutines.Where(c => c.owner == owner && c.stack.Count > 0 && c.stack.First() == routine).ToList())
                Stop(c);
        }

        internal static void StopCoroutine(MonoBehaviour owner, Coroutine routine)
        {
            if (routine != null)
                Stop(routine);
        }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in coroutines.Where(c => c.owner == owner).ToList())
                Stop(c);
        }

        static void Stop(Coroutine c)
        {
            c.done = true;
            coroutines.Remove(c);
        }

        static void RunCoroutines()
        {
            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.done || !coroutines.Contains(c))
                    continue;
                if (c.owner == null || c.owner.destroyed || (c.owner.gameObject != null && !c.owner.gameObject.activeInHierarchy))
                {
                    Stop(c);
                    continue;
                }
                if (Ready(c))
                    Advance(c);
            }
        }

        static bool Ready(Coroutine c)
        {
            object w = c.waiting;
            if (w == null)
                return true;
            if (w is WaitForSeconds)
                return Time.time >= c.waitUntil;
            if (w is CustomYieldInstruction)
                return !((CustomYieldInstruction)w).keepWaiting;
            if (w is Coroutine)
                return ((Coroutine)w).done;
            if (w is AsyncOperation)
                return ((AsyncOperation)w).isDone;
            // Any other yielded object resumes on the next coroutine pass after Update; Unity
            // resumes WaitForEndOfFrame and WaitForFixedUpdate at their own points in the frame
            // instead.
            return true;
        }

        static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop(c);
                    return;
                }
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0)
                    {
                        Stop(c);
                        return;
                    }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator && !(current is CustomYieldInstruction))
                {
                    c.stack.Push((IEnumerator)current);
                    continue;
                }
                c.waiting = current;
                if (current is WaitForSeconds)
                    c.waitUntil = Time.time + ((WaitForSeconds)current).seconds;
                return;
            }
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour target, string method, float time, float repeat)
        {
            invokes.Add(new InvokeCall { target = target, method = method, due = Time.time + time, repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour target, string method)
        {
            invokes.RemoveAll(i => i.target == target && (method == null || i.method == method));
        }

        static void RunInvokes()
        {
            foreach (InvokeCall call in invokes.ToList())
            {
                if (!invokes.Contains(call))
                    continue;
                if (call.target == null)
                {
                    invokes.Remove(call);
                    continue;
                }
                if (Time.time < call.due)
                    continue;
                if (call.repeat > 0f)
                    call.due += call.repeat;
                else
                    invokes.Remove(call);
                if (call.target.isActiveAndEnabled || call.repeat <= 0f)
                    Call(call.target, call.method);
            }
        }

        // ---- Destroy ----

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        static void RunDestroys()
        {
            foreach (var pair in destroyQueue.ToList())
            {
                if (pair.Value > Time.time)
                    continue;
                destroyQueue.Remove(pair);
                if (pair.Key != null)
                    DestroyNow(pair.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject)
            {
                var go = (GameObject)obj;
                if (go.activeInHierarchy)
                    Deactivate(go);
                foreach (Transform child in go.transform.children.ToList())
                    DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToList())
                    DestroyComponent(c);
                go.transform.SetParentRaw(null);
                go.destroyed = true;
                GameObject.All.Remove(go);
            }
            else if (obj is Component)
            {
                var c = (Component)obj;
                if (c is MonoBehaviour && ((MonoBehaviour)c).enabledCalled)
                {
                    ((MonoBehaviour)c).enabledCalled = false;
                    Call((MonoBehaviour)c, "OnDisable");
                }
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else
                obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            var b = c as MonoBehaviour;
            if (b != null)
            {
                if (b.awoken && !b.destroyed)
                    Call(b, "OnDestroy");
                coroutines.RemoveAll(x => x.owner == b);
                invokes.RemoveAll(x => x.target == b);
            }
            c.destroyed = true;
        }
    }
}
