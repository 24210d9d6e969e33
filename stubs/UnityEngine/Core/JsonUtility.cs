// Stand-in for Unity's UnityEngine.JsonUtility, with Unity's rules: public and [SerializeField] fields only (no properties,
// dictionaries or other generic types than List<T>), nested [Serializable] types, arrays and lists, enums as numbers, no null
// lists or plain objects (a string the JSON leaves out stays as the object had it), null for empty input, ArgumentException for
// bad JSON. Parsing hands on to Newtonsoft.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj)
        {
            if (obj == null) return "";
            var text = new StringBuilder();
            Write(text, obj, obj.GetType(), 0);
            return text.ToString();
        }

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            if (typeof(Object).IsAssignableFrom(type))
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            object target = Create(type);
            Populate(target, Parse(json));
            return target;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json)) return;
            Populate(objectToOverwrite, Parse(json));
        }

        static JObject Parse(string json)
        {
            JToken token;
            try
            {
                token = JToken.Parse(json);
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message);
            }
            if (!(token is JObject o)) throw new ArgumentException("JSON must represent an object type.");
            return o;
        }

        static object Create(Type type)
        {
            bool parameterless = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
            return type.IsValueType || !parameterless ? RuntimeHelpers.GetUninitializedObject(type) : Activator.CreateInstance(type, true);
        }

        static void Populate(object target, JObject json)
        {
            foreach (FieldInfo f in Cloner.SerializedFields(target.GetType()))
            {
                if (typeof(Object).IsAssignableFrom(f.FieldType) || !json.TryGetValue(f.Name, out JToken token)) continue;
                try
                {
                    f.SetValue(target, Read(token, f.FieldType, f.GetValue(target)));
                }
                catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException || e is ArgumentException)
                {
                    // A value of the wrong kind leaves the field as it was.
                }
            }
            Cloner.Normalize(target, false);
            (target as ISerializationCallbackReceiver)?.OnAfterDeserialize();
        }

        static object Read(JToken token, Type type, object existing)
        {
            if (token.Type == JTokenType.Null && type == typeof(string)) return null;
            if (token.Type == JTokenType.Null) return Read(new JObject(), type, null);
            if (type == typeof(string)) return token.Type == JTokenType.String ? (string)token : token.ToString(Formatting.None);
            if (type.IsEnum) return Enum.ToObject(type, Convert.ToInt64(((JValue)token).Value, CultureInfo.InvariantCulture));
            if (type.IsPrimitive) return Convert.ChangeType(((JValue)token).Value, type, CultureInfo.InvariantCulture);
            Type element = type.IsArray ? type.GetElementType()
                : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
            if (element != null)
            {
                var items = new List<object>();
                foreach (JToken item in (JArray)token) items.Add(Read(item, element, null));
                if (type.IsArray)
                {
                    Array array = Array.CreateInstance(element, items.Count);
                    for (int i = 0; i < items.Count; i++) array.SetValue(items[i], i);
                    return array;
                }
                var list = (IList)Activator.CreateInstance(type);
                foreach (object item in items) list.Add(item);
                return list;
            }
            object value = existing ?? Create(type);
            Populate(value, (JObject)token);
            return value;
        }

        static void Write(StringBuilder text, object value, Type type, int depth)
        {
            if (type == typeof(string)) { text.Append(JsonConvert.ToString((string)value ?? "")); return; }
            if (type == typeof(bool)) { text.Append((bool)value ? "true" : "false"); return; }
            if (type.IsEnum) { text.Append(Convert.ToInt64(value, CultureInfo.InvariantCulture)); return; }
            if (type == typeof(float)) { text.Append(((float)value).ToString("R", CultureInfo.InvariantCulture)); return; }
            if (type == typeof(double)) { text.Append(((double)value).ToString("R", CultureInfo.InvariantCulture)); return; }
            if (type.IsPrimitive) { text.Append(Convert.ToString(value, CultureInfo.InvariantCulture)); return; }
            // Unity writes the referenced object's real instance ID here, but this stub always
            // writes 0.
            if (typeof(Object).IsAssignableFrom(type)) { text.Append("{\"instanceID\":0}"); return; }
            if (value is IList list || type.IsArray || type.IsGenericType)
            {
                Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                text.Append('[');
                int i = 0;
                foreach (object item in (IList)value ?? new object[0])
                {
                    if (i++ > 0) text.Append(',');
                    Write(text, item, element, depth + 1);
                }
                text.Append(']');
                return;
            }
            if (value == null) value = Cloner.Copy(null, type, null, depth, false);
            (value as ISerializationCallbackReceiver)?.OnBeforeSerialize();
            text.Append('{');
            int n = 0;
            foreach (FieldInfo f in Cloner.SerializedFields(type))
            {
                if (depth > 7 && !f.FieldType.IsPrimitive && f.FieldType != typeof(string)) continue;
                if (n++ > 0) text.Append(',');
                text.Append(JsonConvert.ToString(f.Name)).Append(':');
                Write(text, f.GetValue(value), f.FieldType, depth + 1);
            }
            text.Append('}');
        }
    }
}
