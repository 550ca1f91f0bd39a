// Stand-in for the Unity engine: the base of every engine object, Instantiate, Destroy and Unity's null rule.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextInstanceId = 1;
        readonly int instanceId = nextInstanceId++;
        internal bool destroyed;
        string objectName = "";

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value ?? ""; }
        }

        public int GetInstanceID()
        {
            return instanceId;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public override bool Equals(object other)
        {
            if (other == null)
                return destroyed;
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return instanceId;
        }

        static bool IsAlive(Object o)
        {
            return !ReferenceEquals(o, null) && !o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aliveA = IsAlive(a), aliveB = IsAlive(b);
            if (!aliveA || !aliveB)
                return aliveA == aliveB;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return IsAlive(o);
        }

        // ---- Instantiate ----

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Clone(original, null, false);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Clone(original, parent, false);
        }

        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object
        {
            return (T)Clone(original, parent, instantiateInWorldSpace);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Instantiate(original, position, rotation, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            T copy = (T)Clone(original, parent, true, false);
            Transform t = RootOf(copy).transform;
            t.position = position;
            t.rotation = rotation;
            Engine.Activate(RootOf(copy));
            return copy;
        }

        public static Object Instantiate(Object original)
        {
            return Clone(original, null, false);
        }

        public static Object Instantiate(Object original, Transform parent)
        {
            return Clone(original, parent, false);
        }

        static GameObject RootOf(Object o)
        {
            return o is GameObject ? (GameObject)o : ((Component)o).gameObject;
        }

        static Object Clone(Object original, Transform parent, bool worldSpace, bool activate = true)
        {
            if (original == null)
                throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is ScriptableObject)
            {
                var so = (ScriptableObject)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, so, new Dictionary<Object, Object>());
                so.name = original.name + "(Clone)";
                return so;
            }
            GameObject source = RootOf(original);
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyHierarchy(source, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map.ToList())
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                    CopyFields(pair.Key, pair.Value, map);
            }
            Transform st = source.transform, ct = copy.transform;
            ct.localPosition = st.localPosition;
            ct.localRotation = st.localRotation;
            ct.localScale = st.localScale;
            if (parent != null)
            {
                if (worldSpace)
                    ct.SetParent(parent, true);
                else
                    ct.SetParent(parent, false);
            }
            if (activate)
                Engine.Activate(copy);
            return map[original];
        }

        static GameObject CopyHierarchy(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, source.transform is RectTransform);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.activeSelfRaw = source.activeSelf;
            map[source] = copy;
            map[source.transform] = copy.transform;
            if (source.transform is RectTransform)
                CopyFields(source.transform, copy.transform, map);
            foreach (Component c in source.components)
            {
                if (c is Transform)
                    continue;
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.gameObject = copy;
                copy.components.Add(cc);
                if (c is Behaviour)
                    ((Behaviour)cc).enabledRaw = ((Behaviour)c).enabled;
                map[c] = cc;
            }
            foreach (Transform child in source.transform.children.ToList())
            {
                GameObject childCopy = CopyHierarchy(child.gameObject, map);
                childCopy.transform.SetParentRaw(copy.transform);
                childCopy.transform.localPosition = child.localPosition;
                childCopy.transform.localRotation = child.localRotation;
                childCopy.transform.localScale = child.localScale;
            }
            return copy;
        }

        internal static bool IsSerializedField(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized)
                return false;
            if (typeof(Delegate).IsAssignableFrom(f.FieldType) && !typeof(Events.UnityEventBase).IsAssignableFrom(f.FieldType))
                return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
        }

        internal static IEnumerable<FieldInfo> AllFields(Type t)
        {
            for (; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        // Copies the serialized fields, pointing references inside the copied hierarchy at the copies.
        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in AllFields(from.GetType()))
            {
                if (!IsSerializedField(f) && !(from is Transform))
                    continue;
                if (from is Transform && (f.DeclaringType == typeof(Transform)))
                    continue;
                f.SetValue(to, CopyValue(f.GetValue(from), map));
            }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value == null)
                return null;
            if (value is Object)
            {
                Object mapped;
                return map.TryGetValue((Object)value, out mapped) ? mapped : value;
            }
            Type t = value.GetType();
            if (value is Delegate)
                return CopyDelegate((Delegate)value, map);
            if (t.IsPrimitive || t.IsEnum || value is string)
                return value;
            if (t.IsArray)
            {
                var a = (Array)value;
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                    na.SetValue(CopyValue(a.GetValue(i), map), i);
                return na;
            }
            if (value is IList && t.IsGenericType)
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (object o in (IList)value)
                    nl.Add(CopyValue(o, map));
                return nl;
            }
            if (t.IsValueType)
                return value;
            // Here every instance field of the value is copied, private and [NonSerialized] ones
            // included, and a UnityEventBase is copied whole; Unity's Instantiate carries over
            // only the serialized fields of such nested values, so other fields, including
            // listeners a UnityEvent got at run time, are not copied there.
            if (t.IsDefined(typeof(SerializableAttribute), false) || value is Events.UnityEventBase)
            {
                object copy;
                try { copy = Activator.CreateInstance(t, true); }
                catch (MissingMethodException) { copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t); }
                foreach (FieldInfo f in AllFields(t))
                    if (!f.IsStatic && !f.IsLiteral)
                        f.SetValue(copy, CopyValue(f.GetValue(value), map));
                return copy;
            }
            return value;
        }

        // A listener on an object of the copied hierarchy is pointed at that object's copy.
        static Delegate CopyDelegate(Delegate value, Dictionary<Object, Object> map)
        {
            Delegate result = null;
            foreach (Delegate d in value.GetInvocationList())
            {
                Object mapped;
                Delegate one = d.Target is Object && map.TryGetValue((Object)d.Target, out mapped)
                    ? Delegate.CreateDelegate(d.GetType(), mapped, d.Method)
                    : d;
                result = Delegate.Combine(result, one);
            }
            return result;
        }

        // ---- Destroy ----

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (obj == null)
                return;
            Engine.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj == null)
                return;
            Engine.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            if (target == null)
                return;
            GameObject go = RootOf(target);
            // This always moves the whole hierarchy of target's root, even when target sits on a
            // child; Unity applies DontDestroyOnLoad only to root GameObjects and components on
            // them, and only warns for a child.
            go.transform.root.gameObject.sceneHandle = SceneManagement.SceneManager.DontDestroyScene;
            foreach (Transform t in go.transform.root.GetComponentsInChildren<Transform>(true))
                t.gameObject.sceneHandle = SceneManagement.SceneManager.DontDestroyScene;
        }

        // ---- Find ----

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            return FindObjectsOfType(type).FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            // Only GameObjects and their components are searched, so a ScriptableObject type never
            // yields a result here, while Unity's FindObjectsOfType also returns loaded
            // ScriptableObject instances.
            foreach (GameObject go in GameObject.All.ToList())
            {
                if (!go.activeInHierarchy || go.isAsset)
                    continue;
                if (type == typeof(GameObject))
                {
                    found.Add(go);
                    continue;
                }
                foreach (Component c in go.components)
                    if (type.IsInstanceOfType(c))
                        found.Add(c);
            }
            return found.ToArray();
        }
    }

}
