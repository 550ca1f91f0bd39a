// Stand-in for the Firebase SDK: the cloud database's storage, one JSON tree kept in database.json.
// The folder comes from the setting FIREBASE_DATABASE_PATH, else Application.persistentDataPath/firebase-database,
// so a test can keep the "cloud" while giving the game a fresh local data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Firebase.Database
{
    internal static class DatabaseStore
    {
        static readonly object gate = new object();

        static readonly JsonSerializerOptions textOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        static string FilePath
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable("FIREBASE_DATABASE_PATH");
                if (string.IsNullOrEmpty(folder))
                    folder = Path.Combine(UnityEngine.Application.persistentDataPath, "firebase-database");
                Directory.CreateDirectory(folder);
                return Path.Combine(folder, "database.json");
            }
        }

        internal static string[] Split(string path)
        {
            if (string.IsNullOrEmpty(path))
                return new string[0];
            // Segments are not checked here, so a key holding '.', '#', '$', '[' or ']' is stored,
            // while Firebase rejects such a path.
            return path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
        }

        internal static string Join(string[] segments)
        {
            return string.Join("/", segments);
        }

        static JsonNode Load(string file)
        {
            if (!File.Exists(file))
                return null;
            string text = File.ReadAllText(file);
            return string.IsNullOrWhiteSpace(text) ? null : JsonNode.Parse(text);
        }

        static void Save(string file, JsonNode root)
        {
            string temporary = file + ".tmp";
            File.WriteAllText(temporary, ToText(root) ?? "null");
            File.Move(temporary, file, true);
        }

        /// <summary>Compact JSON text of a node (non-ASCII kept as is), or null for no node.</summary>
        internal static string ToText(JsonNode node)
        {
            return node == null ? null : node.ToJsonString(textOptions);
        }

        /// <summary>The node at the path (detached copy), or null when nothing is stored there.</summary>
        internal static JsonNode Read(string[] segments)
        {
            lock (gate)
            {
                JsonNode node = Load(FilePath);
                foreach (string key in segments)
                {
                    JsonObject parent = node as JsonObject;
                    // Only objects are walked, so a path into a stored array, such as items/0,
                    // reads null here, while Firebase keeps arrays as objects with numeric keys
                    // that a path can reach.
                    if (parent == null || !parent.TryGetPropertyValue(key, out node))
                        return null;
                }
                return node == null ? null : node.DeepClone();
            }
        }

        /// <summary>Replaces what is at the path; null or an empty object removes it, as in Firebase.</summary>
        internal static void Write(string[] segments, JsonNode value)
        {
            // Only a top-level empty object counts as a removal: empty objects or null members
            // nested inside value are stored as given, whereas Firebase drops them.
            if (value is JsonObject && ((JsonObject)value).Count == 0)
                value = null;
            lock (gate)
            {
                string file = FilePath;
                JsonNode root = Load(file);
                if (segments.Length == 0)
                {
                    Save(file, value);
                    return;
                }
                if (value == null)
                {
                    Remove(root as JsonObject, segments, 0);
                    if (root is JsonObject && ((JsonObject)root).Count == 0)
                        root = null;
                    Save(file, root);
                    return;
                }
                if (!(root is JsonObject))
                    root = new JsonObject();
                JsonObject parent = (JsonObject)root;
                for (int i = 0; i < segments.Length - 1; i++)
                {
                    JsonNode child;
                    parent.TryGetPropertyValue(segments[i], out child);
                    if (!(child is JsonObject))
                    {
                        child = new JsonObject();
                        parent[segments[i]] = child;
                    }
                    parent = (JsonObject)child;
                }
                parent[segments[segments.Length - 1]] = value;
                Save(file, root);
            }
        }

        /// <summary>Removes the key at segments[index..] and then any object left empty on the way.</summary>
        static void Remove(JsonObject parent, string[] segments, int index)
        {
            if (parent == null)
                return;
            string key = segments[index];
            if (index == segments.Length - 1)
            {
                parent.Remove(key);
                return;
            }
            JsonNode child;
            if (!parent.TryGetPropertyValue(key, out child) || !(child is JsonObject))
                return;
            Remove((JsonObject)child, segments, index + 1);
            if (((JsonObject)child).Count == 0)
                parent.Remove(key);
        }

        /// <summary>Firebase's plain values: objects as dictionaries, arrays as lists, whole numbers as long.</summary>
        internal static object ToValue(JsonNode node)
        {
            if (node == null)
                return null;
            if (node is JsonObject)
            {
                var dictionary = new Dictionary<string, object>();
                foreach (KeyValuePair<string, JsonNode> pair in (JsonObject)node)
                    dictionary[pair.Key] = ToValue(pair.Value);
                return dictionary;
            }
            if (node is JsonArray)
            {
                var list = new List<object>();
                foreach (JsonNode item in (JsonArray)node)
                    list.Add(ToValue(item));
                return list;
            }
            JsonValue value = (JsonValue)node;
            string text;
            bool flag;
            long whole;
            double number;
            if (value.TryGetValue(out text))
                return text;
            if (value.TryGetValue(out flag))
                return flag;
            if (value.TryGetValue(out whole))
                return whole;
            if (value.TryGetValue(out number))
                return number;
            return ToText(node);
        }
    }
}
