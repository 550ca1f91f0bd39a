// Stand-in for the Unity engine: Material and Shader property ids (state only), written from the game's calls.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private readonly Dictionary<int, Vector4> vectors = new Dictionary<int, Vector4>();

        // Blank art (Placeholder.Create).
        private Material()
        {
        }

        /// <summary>A new material with the source's name and properties.</summary>
        public Material(Material source)
        {
            name = source.name;
            foreach (KeyValuePair<int, Vector4> pair in source.vectors)
                vectors[pair.Key] = pair.Value;
        }

        public void SetVector(int nameID, Vector4 value)
        {
            vectors[nameID] = value;
        }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, int> propertyIds = new Dictionary<string, int>();

        /// <summary>The same id for the same property name, a different one for each name.</summary>
        public static int PropertyToID(string name)
        {
            lock (propertyIds)
            {
                int id;
                if (!propertyIds.TryGetValue(name, out id))
                {
                    id = propertyIds.Count + 1;
                    propertyIds[name] = id;
                }
                return id;
            }
        }
    }
}
