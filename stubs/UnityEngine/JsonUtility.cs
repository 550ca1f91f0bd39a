// Stand-in for the Unity engine: JsonUtility with Unity's serialization rules, written from the game's calls.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Reads and writes the serialized fields of plain classes and structs as JSON. Serialized are
    /// public instance fields and non-public ones marked SerializeField, base class fields first;
    /// readonly, static and [NonSerialized] fields and fields of unsupported types are left out.
    /// </summary>
    public static class JsonUtility
    {
        private const int MaxDepth = 10;
        private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        private static readonly object Skip = new object();
        private static readonly ConcurrentDictionary<Type, FieldInfo[]> FieldCache = new ConcurrentDictionary<Type, FieldInfo[]>();

        public static string ToJson(object obj) => ToJson(obj, false);

        /// <summary>
        /// Null gives "". A top-level primitive, string, enum, array or list has no serialized
        /// fields, so it gives "{}".
        /// </summary>
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
            {
                return "";
            }
            StringBuilder sb = new StringBuilder();
            WriteObject(sb, obj, obj.GetType(), prettyPrint, 0, 0);
            return sb.ToString();
        }

        public static T FromJson<T>(string json) => FromJson(json, typeof(T)) is T result ? result : default(T);

        /// <summary>
        /// Null or empty JSON gives null. The instance is built by its parameterless constructor
        /// when there is one, so initializers run and fields missing from the JSON keep them.
        /// </summary>
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            if (type == null)
            {
                throw new ArgumentNullException(nameof(type));
            }
            if (type.IsAbstract || IsUnityObject(type))
            {
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            }
            using (JsonDocument document = Parse(json))
            {
                object target = CreateInstance(type);
                Populate(target, type, document.RootElement);
                return target;
            }
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json))
            {
                return;
            }
            if (objectToOverwrite == null)
            {
                throw new ArgumentNullException(nameof(objectToOverwrite));
            }
            using (JsonDocument document = Parse(json))
            {
                Populate(objectToOverwrite, objectToOverwrite.GetType(), document.RootElement);
            }
        }

        // ---- Type rules

        private static bool IsLeaf(Type t) =>
            t == typeof(string) || t.IsEnum || (t.IsPrimitive && t != typeof(IntPtr) && t != typeof(UIntPtr));

        private static bool IsCollection(Type t) =>
            t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>));

        private static Type ElementType(Type t) => t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];

        private static bool IsUnityObject(Type t) =>
            t != null && (t.FullName == "UnityEngine.Object" || IsUnityObject(t.BaseType));

        /// <summary>
        /// Leaves, engine object references, one-dimensional arrays and List&lt;T&gt; of a non-collection
        /// element, [Serializable] classes and structs, and UnityEngine structs. Not the .NET
        /// library's own types (Dictionary, DateTime...), interfaces, abstract types or delegates.
        /// </summary>
        private static bool IsSerializableType(Type t, bool allowCollection)
        {
            if (IsLeaf(t) || IsUnityObject(t))
            {
                return true;
            }
            if (IsCollection(t))
            {
                return allowCollection && (!t.IsArray || t.GetArrayRank() == 1) && IsSerializableType(ElementType(t), false);
            }
            string ns = t.Namespace ?? "";
            if (t.IsPointer || t.IsByRef || t.IsInterface || t.IsAbstract || t.ContainsGenericParameters
                || typeof(Delegate).IsAssignableFrom(t) || ns == "System" || ns.StartsWith("System.", StringComparison.Ordinal))
            {
                return false;
            }
            return (t.IsValueType && ns == "UnityEngine") || t.IsDefined(typeof(SerializableAttribute), false);
        }

        private static bool HasSerializeField(FieldInfo f) => f.CustomAttributes.Any(a =>
            a.AttributeType.FullName == "UnityEngine.SerializeField" || a.AttributeType.FullName == "UnityEngine.SerializeFieldAttribute");

        /// <summary>
        /// Engine base classes (UnityEngine types deriving from UnityEngine.Object) add no fields.
        /// </summary>
        private static FieldInfo[] GetFields(Type type) => FieldCache.GetOrAdd(type, t =>
        {
            List<Type> chain = new List<Type>();
            for (Type b = t; b != null && b != typeof(object) && b != typeof(ValueType); b = b.BaseType)
            {
                if (b.Namespace == "UnityEngine" && IsUnityObject(b))
                {
                    break;
                }
                chain.Insert(0, b);
            }
            const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            return chain.SelectMany(b => b.GetFields(Declared).OrderBy(f => f.MetadataToken))
                .Where(f => !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false)
                    && (f.IsPublic || HasSerializeField(f)) && IsSerializableType(f.FieldType, true))
                .ToArray();
        });

        private static object CreateInstance(Type t)
        {
            if (t == typeof(string))
            {
                return "";
            }
            if (t.IsValueType)
            {
                return Activator.CreateInstance(t);
            }
            if (t.IsArray)
            {
                return Array.CreateInstance(t.GetElementType(), 0);
            }
            ConstructorInfo ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(t);
        }

        // ---- Writing

        private static void NewLine(StringBuilder sb, bool pretty, int indent)
        {
            if (pretty)
            {
                sb.Append('\n').Append(' ', indent * 4);
            }
        }

        private static void WriteObject(StringBuilder sb, object obj, Type type, bool pretty, int indent, int depth)
        {
            FieldInfo[] fields = depth > MaxDepth ? new FieldInfo[0] : GetFields(type);
            sb.Append('{');
            for (int i = 0; i < fields.Length; i++)
            {
                sb.Append(i > 0 ? "," : "");
                NewLine(sb, pretty, indent + 1);
                WriteString(sb, fields[i].Name);
                sb.Append(pretty ? ": " : ":");
                WriteValue(sb, fields[i].GetValue(obj), fields[i].FieldType, pretty, indent + 1, depth + 1);
            }
            if (fields.Length > 0)
            {
                NewLine(sb, pretty, indent);
            }
            sb.Append('}');
        }

        private static void WriteValue(StringBuilder sb, object value, Type type, bool pretty, int indent, int depth)
        {
            if (type == typeof(string))
            {
                WriteString(sb, (string)value ?? "");
            }
            else if (type == typeof(bool))
            {
                sb.Append((bool)value ? "true" : "false");
            }
            else if (type == typeof(float) || type == typeof(double))
            {
                string text = type == typeof(float) ? ((float)value).ToString("R", Inv) : ((double)value).ToString("R", Inv);
                // NaN and infinities are quoted to keep the JSON valid; reading accepts them back.
                bool special = text == "NaN" || text.EndsWith("Infinity", StringComparison.Ordinal);
                sb.Append(special ? "\"" + text + "\"" : text.IndexOfAny(new[] { '.', 'E' }) < 0 ? text + ".0" : text);
            }
            else if (type.IsEnum || type == typeof(char))
            {
                Type underlying = type.IsEnum ? Enum.GetUnderlyingType(type) : typeof(ushort);
                sb.Append(((IFormattable)Convert.ChangeType(value, underlying, Inv)).ToString(null, Inv));
            }
            else if (type.IsPrimitive)
            {
                sb.Append(((IFormattable)value).ToString(null, Inv));
            }
            else if (IsUnityObject(type))
            {
                // The instance ID is always written as 0 here. Unity writes the referenced
                // object's instance ID, and 0 only when the reference is missing.
                sb.Append('{');
                NewLine(sb, pretty, indent + 1);
                sb.Append(pretty ? "\"instanceID\": 0" : "\"instanceID\":0");
                NewLine(sb, pretty, indent);
                sb.Append('}');
            }
            else if (IsCollection(type))
            {
                IList list = (IList)value ?? new object[0];
                sb.Append('[');
                for (int i = 0; i < list.Count; i++)
                {
                    sb.Append(i > 0 ? "," : "");
                    NewLine(sb, pretty, indent + 1);
                    WriteValue(sb, list[i], ElementType(type), pretty, indent + 1, depth);
                }
                if (list.Count > 0)
                {
                    NewLine(sb, pretty, indent);
                }
                sb.Append(']');
            }
            else
            {
                // Unity never writes null for a serializable class: it writes a default instance.
                WriteObject(sb, value ?? CreateInstance(type), type, pretty, indent, depth);
            }
        }

        private static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                sb.Append(c switch
                {
                    '"' => "\\\"",
                    '\\' => "\\\\",
                    '\n' => "\\n",
                    '\r' => "\\r",
                    '\t' => "\\t",
                    _ => c < ' ' ? "\\u" + ((int)c).ToString("x4", Inv) : c.ToString(),
                });
            }
            sb.Append('"');
        }

        // ---- Reading

        private static JsonDocument Parse(string json)
        {
            JsonDocument document;
            try
            {
                document = JsonDocument.Parse(json);
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
            if (document.RootElement.ValueKind != JsonValueKind.Object)
            {
                document.Dispose();
                throw new ArgumentException("JSON must represent an object type.");
            }
            return document;
        }

        /// <summary>
        /// Only fields named in the JSON change; unknown keys are ignored.
        /// </summary>
        private static void Populate(object target, Type type, JsonElement json)
        {
            FieldInfo[] fields = GetFields(type);
            foreach (JsonProperty property in json.EnumerateObject())
            {
                FieldInfo field = Array.Find(fields, f => f.Name == property.Name);
                object value = field == null ? Skip : ReadValue(property.Value, field.FieldType, field.GetValue(target));
                if (value != Skip)
                {
                    field.SetValue(target, value);
                }
            }
        }

        /// <summary>
        /// Converts a JSON value to the field type, or returns Skip when it does not fit so the field
        /// keeps its value. Numbers are also read from strings, and enums from their names.
        /// </summary>
        private static object ReadValue(JsonElement json, Type type, object existing)
        {
            JsonValueKind kind = json.ValueKind;
            string text = kind == JsonValueKind.String ? json.GetString() : kind == JsonValueKind.Number ? json.GetRawText() : null;
            if (kind == JsonValueKind.Null || IsUnityObject(type))
            {
                return Skip;
            }
            if (type == typeof(string))
            {
                return text ?? Skip;
            }
            if (type == typeof(bool))
            {
                bool literal = kind == JsonValueKind.True || kind == JsonValueKind.False;
                return literal ? kind == JsonValueKind.True : ParseNumber(text, typeof(double)) is double d ? d != 0 : Skip;
            }
            if (type == typeof(char))
            {
                return kind == JsonValueKind.String && text.Length == 1 ? text[0] : ParseNumber(text, typeof(ushort)) is ushort u ? (char)u : Skip;
            }
            if (type.IsEnum)
            {
                object parsed = ParseNumber(text, Enum.GetUnderlyingType(type));
                if (parsed == null && kind == JsonValueKind.String && Enum.TryParse(type, text, true, out object named))
                {
                    return named;
                }
                return parsed != null ? Enum.ToObject(type, parsed) : Skip;
            }
            if (type.IsPrimitive)
            {
                return ParseNumber(text, type) ?? Skip;
            }
            if (IsCollection(type))
            {
                if (kind != JsonValueKind.Array)
                {
                    return Skip;
                }
                Type elementType = ElementType(type);
                Array array = Array.CreateInstance(elementType, json.GetArrayLength());
                int i = 0;
                foreach (JsonElement element in json.EnumerateArray())
                {
                    object item = ReadValue(element, elementType, null);
                    array.SetValue(item != Skip ? item : IsUnityObject(elementType) ? null : CreateInstance(elementType), i++);
                }
                return type.IsArray ? array : Activator.CreateInstance(type, array);
            }
            if (kind != JsonValueKind.Object)
            {
                return Skip;
            }
            // An existing nested instance is filled in place, like FromJsonOverwrite does.
            object target = existing ?? CreateInstance(type);
            Populate(target, type, json);
            return target;
        }

        /// <summary>
        /// Whole-number types take the integer part of the number; out-of-range values give null.
        /// </summary>
        private static object ParseNumber(string text, Type type)
        {
            if (type == typeof(float))
            {
                return float.TryParse(text, NumberStyles.Float, Inv, out float f) ? f : null;
            }
            if (type == typeof(double))
            {
                return double.TryParse(text, NumberStyles.Float, Inv, out double d) ? d : null;
            }
            if (!decimal.TryParse(text, NumberStyles.Float, Inv, out decimal m))
            {
                return null;
            }
            try
            {
                return Convert.ChangeType(decimal.Truncate(m), type, Inv);
            }
            catch (OverflowException)
            {
                return null;
            }
        }
    }
}
