// Stand-in for the Unity engine: ScriptableObject, TextAsset, Resources and AssetBundle.
// Sprites, textures and clips are blank placeholders; settings assets are read from the JSON of their fields.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = type.Name;
            return so;
        }
    }

    public class TextAsset : Object
    {
        readonly string content;

        public TextAsset(string text)
        {
            content = text;
        }

        public string text
        {
            get { return content; }
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        /// <summary>The folder that Resources reads: Resources beside the program.</summary>
        public static string Folder
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static Object Load(string path, Type type)
        {
            string key = type.FullName + ":" + path;
            Object cached;
            if (cache.TryGetValue(key, out cached) && cached != null)
                return cached;
            Object loaded = LoadFile(path, type);
            if (loaded != null)
                cache[key] = loaded;
            return loaded;
        }

        static string FindFile(string path)
        {
            string dir = Path.GetDirectoryName(Path.Combine(Folder, path));
            string file = Path.GetFileName(path);
            if (!Directory.Exists(dir))
                return null;
            return Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == file);
        }

        static Object LoadFile(string path, Type type)
        {
            string file = FindFile(path);
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                if (file == null)
                    return null;
                ScriptableObject so = ScriptableObject.CreateInstance(type);
                JsonUtility.FromJsonOverwrite(File.ReadAllText(file), so);
                so.name = Path.GetFileName(path);
                return so;
            }
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                if (file == null)
                    return null;
                return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            }
            // Any other type gets a blank placeholder even when no file exists at the path,
            // whereas Unity's Resources.Load returns null for a missing asset.
            return Placeholder.Create(type, Path.GetFileName(path));
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Path.Combine(Folder, path);
            if (!Directory.Exists(dir))
                return new T[0];
            return Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => Load<T>(Path.Combine(path, Path.GetFileNameWithoutExtension(f))))
                .Where(a => a != null).ToArray();
        }

        /// <summary>
        /// Completes at once and frees nothing; Unity asynchronously unloads the assets that
        /// nothing references.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            op.Finish();
            return op;
        }
    }

    /// <summary>Blank art: a sprite, texture, clip or material of the asked type, named after what was asked for.</summary>
    public static class Placeholder
    {
        public static Object Create(Type type, string name)
        {
            if (!typeof(Object).IsAssignableFrom(type) || type.IsAbstract || typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject))
                return null;
            Object o = (Object)Activator.CreateInstance(type, true);
            o.name = name;
            return o;
        }

        public static T Create<T>(string name) where T : Object
        {
            return (T)Create(typeof(T), name);
        }
    }

    public class AssetBundle : Object
    {
        public static AssetBundle LoadFromFile(string path)
        {
            return File.Exists(path) ? new AssetBundle { name = Path.GetFileName(path) } : null;
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            // Gives a blank object for any name without reading the bundle; Unity returns null
            // when the bundle holds no such asset.
            return Placeholder.Create<T>(name);
        }

        /// <summary>
        /// Does nothing; Unity releases the bundle's data here.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
        }
    }
}
