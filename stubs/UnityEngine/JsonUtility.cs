// Stand-in for the Unity engine's JsonUtility: JSON of an object's public and [SerializeField]
// fields, nested serializable classes, arrays and lists, read back by field name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        static IEnumerable<FieldInfo> Fields(Type t) =>
            t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && !f.IsInitOnly)
                .Where(f => f.DeclaringType != typeof(Object));

        public static string ToJson(object obj)
        {
            var sb = new StringBuilder();
            Write(sb, obj, obj.GetType());
            return sb.ToString();
        }

        static void Write(StringBuilder sb, object v, Type t)
        {
            if (t == typeof(string)) sb.Append(JsonSerializer.Serialize((string)v ?? ""));
            else if (t == typeof(bool)) sb.Append((bool)v ? "true" : "false");
            else if (t.IsEnum) sb.Append(Convert.ToInt32(v));
            else if (t.IsPrimitive) sb.Append(Convert.ToString(v, CultureInfo.InvariantCulture));
            else if (typeof(IList).IsAssignableFrom(t))
            {
                Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                sb.Append('[');
                bool first = true;
                foreach (object e in (IEnumerable)v ?? new object[0]) { if (!first) sb.Append(','); first = false; Write(sb, e, et); }
                sb.Append(']');
            }
            else
            {
                sb.Append('{');
                bool first = true;
                foreach (FieldInfo f in Fields(t))
                {
                    if (!first) sb.Append(',');
                    first = false;
                    sb.Append(JsonSerializer.Serialize(f.Name)).Append(':');
                    object fv = v == null ? null : f.GetValue(v);
                    // A null field of a class type is written as an empty object here, whereas
                    // Unity writes it as an instance with every field at its default value.
                    if (fv == null && f.FieldType != typeof(string) && !typeof(IList).IsAssignableFrom(f.FieldType)) sb.Append("{}");
                    else Write(sb, fv, f.FieldType);
                }
                sb.Append('}');
            }
        }

        public static T FromJson<T>(string json)
        {
            // A type derived from UnityEngine.Object is simply created and filled here, while
            // Unity's FromJson throws an ArgumentException for such types.
            object o = Activator.CreateInstance(typeof(T), true);
            FromJsonOverwrite(json, o);
            return (T)o;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            using JsonDocument doc = JsonDocument.Parse(json);
            Fill(doc.RootElement, objectToOverwrite);
        }

        static void Fill(JsonElement e, object target)
        {
            foreach (FieldInfo f in Fields(target.GetType()))
                if (e.TryGetProperty(f.Name, out JsonElement v)) f.SetValue(target, Read(v, f.FieldType));
        }

        static object Read(JsonElement e, Type t)
        {
            if (t == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
            if (t == typeof(bool)) return e.GetBoolean();
            if (t.IsEnum) return Enum.ToObject(t, e.GetInt32());
            if (t.IsPrimitive) return Convert.ChangeType(e.GetDouble(), t, CultureInfo.InvariantCulture);
            if (typeof(IList).IsAssignableFrom(t))
            {
                Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                var items = e.EnumerateArray().Select(x => Read(x, et)).ToList();
                if (t.IsArray) { Array a = Array.CreateInstance(et, items.Count); for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i); return a; }
                var list = (IList)Activator.CreateInstance(t);
                foreach (object x in items) list.Add(x);
                return list;
            }
            object o = Activator.CreateInstance(t, true);
            Fill(e, o);
            return o;
        }
    }
}
