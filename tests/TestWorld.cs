using System;
using System.IO;
using System.Reflection;
using UnityEngine;

namespace RenriLia.Tests
{
    /// <summary>What the tests share: a fresh device (its own data folder and a reset engine) and inspector fields set as a scene file would.</summary>
    internal static class TestWorld
    {
        public static string FreshDevice()
        {
            string folder = Path.Combine(Path.GetTempPath(), "renrilia-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", folder);
            Engine.Reset();
            return folder;
        }

        /// <summary>Sets an inspector field, private ones and those of base classes too.</summary>
        public static T SetField<T>(T target, string name, object value)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo field = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (field != null)
                {
                    field.SetValue(target, value);
                    return target;
                }
            }
            throw new MissingFieldException(target.GetType().Name, name);
        }

        public static GameObject Child(GameObject parent, string name)
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent.transform, false);
            return child;
        }
    }
}
