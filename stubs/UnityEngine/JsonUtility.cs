// Stand-in for Unity's UnityEngine.JsonUtility: reads and writes the public (and [SerializeField]) fields of [Serializable] classes, with lists and arrays, by reflection over System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions s_Strings = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public static string ToJson(object obj)
        {
            if (obj == null) return "";
            StringBuilder sb = new StringBuilder();
            WriteObject(sb, obj, obj.GetType(), 0);
            return sb.ToString();
        }

        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json)) return default(T);
            // Malformed JSON throws System.Text.Json's JsonException here, where Unity throws
            // ArgumentException.
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                // For a UnityEngine.Object type such as a MonoBehaviour, this stub creates an
                // instance by reflection and fills it, while Unity throws ArgumentException for
                // such types.
                object target = Activator.CreateInstance(typeof(T), true);
                ReadObject(doc.RootElement, target, typeof(T), 0);
                return (T)target;
            }
        }

        // ---- which fields ----

        private static IEnumerable<FieldInfo> Fields(Type type)
        {
            List<Type> chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType) chain.Insert(0, t);
            foreach (Type t in chain)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    if (IsSerializableType(f.FieldType, 0)) yield return f;
                }
            }
        }

        private static bool IsPlain(Type t)
        {
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal);
        }

        private static bool IsCustom(Type t)
        {
            // Fields that reference UnityEngine.Object types are left out of the JSON entirely in
            // this stub, while Unity writes such a reference as an object holding its instance ID.
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return false;
            if (t.IsGenericType && t.GetGenericTypeDefinition() != typeof(List<>) && t.IsValueType == false && !t.IsDefined(typeof(SerializableAttribute), false)) return false;
            return t.IsDefined(typeof(SerializableAttribute), false) || (t.IsValueType && t.Namespace == "UnityEngine");
        }

        private static Type ElementType(Type t)
        {
            if (t.IsArray && t.GetArrayRank() == 1) return t.GetElementType();
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return t.GetGenericArguments()[0];
            return null;
        }

        private static bool IsSerializableType(Type t, int depth)
        {
            if (IsPlain(t)) return true;
            Type e = ElementType(t);
            if (e != null) return depth == 0 && (IsPlain(e) || IsCustom(e));
            return IsCustom(t);
        }

        // ---- write ----

        private static void WriteObject(StringBuilder sb, object obj, Type type, int depth)
        {
            sb.Append('{');
            bool first = true;
            foreach (FieldInfo f in Fields(type))
            {
                if (!first) sb.Append(',');
                first = false;
                sb.Append(JsonSerializer.Serialize(f.Name, s_Strings)).Append(':');
                WriteValue(sb, f.GetValue(obj), f.FieldType, depth + 1);
            }
            sb.Append('}');
        }

        private static void WriteValue(StringBuilder sb, object value, Type type, int depth)
        {
            if (type == typeof(string)) { sb.Append(JsonSerializer.Serialize((string)value ?? "", s_Strings)); return; }
            if (type == typeof(bool)) { sb.Append((bool)value ? "true" : "false"); return; }
            if (type.IsEnum) { sb.Append(Convert.ToInt64(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture)); return; }
            if (type == typeof(float)) { sb.Append(((float)value).ToString("R", CultureInfo.InvariantCulture)); return; }
            if (type == typeof(double)) { sb.Append(((double)value).ToString("R", CultureInfo.InvariantCulture)); return; }
            if (type == typeof(char)) { sb.Append(((int)(char)value).ToString(CultureInfo.InvariantCulture)); return; }
            if (IsPlain(type)) { sb.Append(Convert.ToString(value, CultureInfo.InvariantCulture)); return; }
            Type e = ElementType(type);
            if (e != null)
            {
                sb.Append('[');
                if (value != null)
                {
                    bool first = true;
                    foreach (object item in (IEnumerable)value)
                    {
                        if (!first) sb.Append(',');
                        first = false;
                        WriteValue(sb, item, e, depth + 1);
                    }
                }
                sb.Append(']');
                return;
            }
            if (value == null && depth <= 10) value = Activator.CreateInstance(type, true);
            if (value == null || depth > 10) { sb.Append("{}"); return; }
            WriteObject(sb, value, type, depth);
        }

        // ---- read ----

        private static void ReadObject(JsonElement json, object target, Type type, int depth)
        {
            if (json.ValueKind != JsonValueKind.Object) return;
            foreach (FieldInfo f in Fields(type))
            {
                JsonElement v;
                if (!json.TryGetProperty(f.Name, out v)) continue;
                object current = f.GetValue(target);
                f.SetValue(target, ReadValue(v, f.FieldType, current, depth + 1));
            }
        }

        private static object ReadValue(JsonElement v, Type type, object current, int depth)
        {
            if (type == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.ValueKind == JsonValueKind.Null ? current : v.GetRawText();
            if (type == typeof(bool)) return v.ValueKind == JsonValueKind.True || (v.ValueKind == JsonValueKind.Number && v.GetDouble() != 0);
            if (type.IsEnum) return v.ValueKind == JsonValueKind.Number ? Enum.ToObject(type, v.GetInt64()) : current;
            if (IsPlain(type))
            {
                if (v.ValueKind != JsonValueKind.Number) return current;
                if (type == typeof(float) || type == typeof(double) || type == typeof(decimal))
                    return Convert.ChangeType(v.GetDouble(), type, CultureInfo.InvariantCulture);
                return Convert.ChangeType(v.GetDecimal() >= 0 ? Math.Floor(v.GetDecimal()) : Math.Ceiling(v.GetDecimal()), type, CultureInfo.InvariantCulture);
            }
            Type e = ElementType(type);
            if (e != null)
            {
                if (v.ValueKind != JsonValueKind.Array) return current;
                IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(e));
                foreach (JsonElement item in v.EnumerateArray())
                    list.Add(ReadValue(item, e, IsPlain(e) || e.IsValueType ? Activator.CreateInstance(e) : null, depth + 1));
                if (!type.IsArray) return list;
                Array a = Array.CreateInstance(e, list.Count);
                list.CopyTo(a, 0);
                return a;
            }
            if (v.ValueKind != JsonValueKind.Object || depth > 10) return current;
            object target = current ?? Activator.CreateInstance(type, true);
            ReadObject(v, target, type, depth);
            return target;
        }
    }
}
