// Stand-in for the Unity engine: GameObject, its components, activity, tag and layer.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> All = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfRaw = true;
        internal bool isAsset;
        internal int sceneHandle;
        internal bool awakened;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false)
        {
        }

        public GameObject(string name, params Type[] components) : this(name, components.Contains(typeof(RectTransform)))
        {
            foreach (Type t in components)
                if (t != typeof(Transform) && t != typeof(RectTransform))
                    AddComponent(t);
        }

        internal GameObject(string name, bool rect)
        {
            this.name = name;
            tag = "Untagged";
            Transform t = rect ? new RectTransform() : new Transform();
            t.gameObject = this;
            components.Add(t);
            sceneHandle = SceneManagement.SceneManager.CreatingInScene;
            All.Add(this);
        }

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        /// <summary>
        /// Any string is accepted here. Unity throws when the tag being set is not defined in the
        /// project's tag list.
        /// </summary>
        public string tag { get; set; }

        /// <summary>
        /// Any int is stored here. Unity accepts only layers 0 to 31 and logs an error for any
        /// other value.
        /// </summary>
        public int layer { get; set; }

        public bool activeSelf
        {
            get { return activeSelfRaw; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !activeSelfRaw)
                    return false;
                Transform p = transform.parent;
                return p == null ? !isAsset : p.gameObject.activeInHierarchy;
            }
        }

        public SceneManagement.Scene scene
        {
            get { return new SceneManagement.Scene(sceneHandle); }
        }

        public void SetActive(bool value)
        {
            if (activeSelfRaw == value)
                return;
            bool was = activeInHierarchy;
            activeSelfRaw = value;
            bool now = activeInHierarchy;
            if (!was && now)
                Engine.Activate(this);
            else if (was && !now)
                Engine.Deactivate(this);
        }

        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) && !(transform is RectTransform))
            {
                Transform old = transform;
                var rt = new RectTransform();
                rt.gameObject = this;
                rt.CopyFrom(old);
                components[0] = rt;
                return rt;
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            // Unity's serializer never leaves a serialized UnityEvent null.
            foreach (var f in AllFields(type).Where(f => IsSerializedField(f) && typeof(Events.UnityEventBase).IsAssignableFrom(f.FieldType) && f.GetValue(c) == null))
                f.SetValue(c, Activator.CreateInstance(f.FieldType));
            components.Add(c);
            Engine.ComponentAdded(c);
            return c;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c) && !c.destroyed)
                    return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return transform.GetComponentInChildren<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return transform.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return transform.GetComponentsInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return transform.GetComponentsInChildren<T>(includeInactive);
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in All)
            {
                if (go.activeInHierarchy && !go.isAsset && !go.destroyed && (go.name == name || PathMatches(go, name)))
                    return go;
            }
            return null;
        }

        static bool PathMatches(GameObject go, string path)
        {
            if (!path.Contains("/"))
                return false;
            string full = go.name;
            for (Transform p = go.transform.parent; p != null; p = p.parent)
                full = p.name + "/" + full;
            return full == path.TrimStart('/') || full.EndsWith("/" + path);
        }

        public void SendMessage(string methodName)
        {
            foreach (Component c in components.ToList())
                if (c is MonoBehaviour)
                    Engine.Send((MonoBehaviour)c, methodName);
        }
    }
}
