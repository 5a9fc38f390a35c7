// Working replacement of LitJson.JsonMapper: maps public fields and properties to JSON and back as LitJson does, the text read and written by Newtonsoft.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Numerics;
using System.Reflection;
using Newtonsoft.Json;

namespace LitJson
{
    public static class JsonMapper
    {
        const int MaxNesting = 100;

        /// <summary>A public field or property of a mapped type.</summary>
        sealed class Member
        {
            public string Name;
            public Type Type;
            public FieldInfo Field;
            public PropertyInfo Property;
            public bool CanRead;
            public bool CanWrite;

            public object GetValue(object obj) { return Field != null ? Field.GetValue(obj) : Property.GetValue(obj, null); }

            public void SetValue(object obj, object value)
            {
                if (Field != null) Field.SetValue(obj, value);
                else Property.SetValue(obj, value, null);
            }
        }

        sealed class TypeMembers
        {
            public readonly List<Member> Ordered = new List<Member>();
            public readonly Dictionary<string, Member> ByName = new Dictionary<string, Member>(StringComparer.Ordinal);
        }

        static readonly Dictionary<Type, TypeMembers> s_Members = new Dictionary<Type, TypeMembers>();

        // ---- writing ----

        public static string ToJson(object obj)
        {
            StringWriter sw = new StringWriter(CultureInfo.InvariantCulture);
            using (JsonTextWriter writer = new JsonTextWriter(sw))
            {
                writer.Formatting = Formatting.None;
                writer.StringEscapeHandling = StringEscapeHandling.EscapeNonAscii;
                writer.FloatFormatHandling = FloatFormatHandling.Symbol;
                WriteValue(writer, obj, 0);
            }
            return sw.ToString();
        }

        static void WriteValue(JsonTextWriter writer, object obj, int depth)
        {
            if (obj == null) { writer.WriteNull(); return; }
            if (depth > MaxNesting)
                throw new JsonException("Max allowed object depth reached while trying to export from type " + obj.GetType());
            JsonData data = obj as JsonData;
            if (data != null) { WriteData(writer, data); return; }
            if (obj is string) { writer.WriteValue((string)obj); return; }
            if (obj is double) { writer.WriteValue((double)obj); return; }
            // a float goes out as its exact double: its shortest text read back as a double can round to another float
            if (obj is float) { writer.WriteValue((double)(float)obj); return; }
            if (obj is int) { writer.WriteValue((int)obj); return; }
            if (obj is long) { writer.WriteValue((long)obj); return; }
            if (obj is bool) { writer.WriteValue((bool)obj); return; }
            // ISO 8601 round-trip text keeps the ticks and the Kind; LitJson's "MM/dd/yyyy HH:mm:ss" text is still read
            if (obj is DateTime) { writer.WriteValue(((DateTime)obj).ToString("o", CultureInfo.InvariantCulture)); return; }
            if (obj is char) { writer.WriteValue(obj.ToString()); return; }
            if (obj is Enum)
            {
                Type under = Enum.GetUnderlyingType(obj.GetType());
                if (under == typeof(ulong)) writer.WriteValue(Convert.ToUInt64(obj, CultureInfo.InvariantCulture));
                else writer.WriteValue(Convert.ToInt64(obj, CultureInfo.InvariantCulture));
                return;
            }
            if (obj is ulong) { writer.WriteValue((ulong)obj); return; }
            if (obj is decimal) { writer.WriteValue((decimal)obj); return; }
            if (obj is byte || obj is sbyte || obj is short || obj is ushort || obj is uint)
            {
                writer.WriteValue(Convert.ToInt64(obj, CultureInfo.InvariantCulture));
                return;
            }
            IList list = obj as IList;
            if (list != null)
            {
                writer.WriteStartArray();
                foreach (object item in list) WriteValue(writer, item, depth + 1);
                writer.WriteEndArray();
                return;
            }
            IDictionary dict = obj as IDictionary;
            if (dict != null)
            {
                writer.WriteStartObject();
                foreach (DictionaryEntry entry in dict)
                {
                    writer.WritePropertyName(Convert.ToString(entry.Key, CultureInfo.InvariantCulture));
                    WriteValue(writer, entry.Value, depth + 1);
                }
                writer.WriteEndObject();
                return;
            }
            writer.WriteStartObject();
            foreach (Member m in GetMembers(obj.GetType()).Ordered)
            {
                if (!m.CanRead) continue;
                writer.WritePropertyName(m.Name);
                WriteValue(writer, m.GetValue(obj), depth + 1);
            }
            writer.WriteEndObject();
        }

        static void WriteData(JsonTextWriter writer, JsonData data)
        {
            switch (data.m_Type)
            {
                case JsonType.Object:
                    writer.WriteStartObject();
                    foreach (string key in data.m_Keys)
                    {
                        writer.WritePropertyName(key);
                        JsonData item = data.m_Object[key];
                        if (item == null) writer.WriteNull(); else WriteData(writer, item);
                    }
                    writer.WriteEndObject();
                    break;
                case JsonType.Array:
                    writer.WriteStartArray();
                    foreach (JsonData item in data.m_Array)
                    {
                        if (item == null) writer.WriteNull(); else WriteData(writer, item);
                    }
                    writer.WriteEndArray();
                    break;
                default:
                    writer.WriteValue(data.m_Value);
                    break;
            }
        }

        // ---- reading ----

        public static JsonData ToObject(string json)
        {
            return Parse(json);
        }

        public static T ToObject<T>(string json)
        {
            JsonData data = Parse(json);
            // JSON null, or text with no value in it, gives default(T) here for a non-nullable
            // value type, for example 0 for ToObject<int>("null"). LitJson throws JsonException in
            // that case, as ReadValue here still does for a null member of such a type.
            if (data == null && typeof(T).IsValueType && Nullable.GetUnderlyingType(typeof(T)) == null) return default(T);
            return (T)ReadValue(typeof(T), data);
        }

        static JsonData Parse(string json)
        {
            if (json == null) throw new ArgumentNullException("json");
            try
            {
                using (JsonTextReader reader = new JsonTextReader(new StringReader(json)))
                {
                    reader.DateParseHandling = DateParseHandling.None;
                    reader.FloatParseHandling = FloatParseHandling.Double;
                    reader.MaxDepth = null;
                    if (!Next(reader)) return null;
                    return ReadToken(reader);
                }
            }
            catch (JsonReaderException e)
            {
                throw new JsonException(e.Message, e);
            }
        }

        static bool Next(JsonTextReader reader)
        {
            while (reader.Read())
            {
                if (reader.TokenType != JsonToken.Comment) return true;
            }
            return false;
        }

        static JsonData ReadToken(JsonTextReader reader)
        {
            switch (reader.TokenType)
            {
                case JsonToken.StartObject:
                {
                    JsonData obj = new JsonData(JsonType.Object, null);
                    while (Next(reader) && reader.TokenType == JsonToken.PropertyName)
                    {
                        string key = (string)reader.Value;
                        if (!Next(reader)) break;
                        obj.Put(key, ReadToken(reader));
                    }
                    if (reader.TokenType != JsonToken.EndObject) throw new JsonException("Unexpected end of JSON object");
                    return obj;
                }
                case JsonToken.StartArray:
                {
                    JsonData arr = new JsonData(JsonType.Array, null);
                    while (Next(reader) && reader.TokenType != JsonToken.EndArray) arr.m_Array.Add(ReadToken(reader));
                    if (reader.TokenType != JsonToken.EndArray) throw new JsonException("Unexpected end of JSON array");
                    return arr;
                }
                case JsonToken.Integer:
                {
                    if (reader.Value is BigInteger)
                    {
                        BigInteger big = (BigInteger)reader.Value;
                        if (big >= ulong.MinValue && big <= ulong.MaxValue) return new JsonData(JsonType.Long, (ulong)big);
                        return new JsonData(JsonType.Double, (double)big);
                    }
                    long l = Convert.ToInt64(reader.Value, CultureInfo.InvariantCulture);
                    if (l >= int.MinValue && l <= int.MaxValue) return new JsonData(JsonType.Int, (int)l);
                    return new JsonData(JsonType.Long, l);
                }
                case JsonToken.Float:
                    return new JsonData(JsonType.Double, Convert.ToDouble(reader.Value, CultureInfo.InvariantCulture));
                case JsonToken.String:
                    return new JsonData(JsonType.String, (string)reader.Value);
                case JsonToken.Boolean:
                    return new JsonData(JsonType.Boolean, (bool)reader.Value);
                case JsonToken.Null:
                case JsonToken.Undefined:
                    return null;
                default:
                    throw new JsonException("Invalid token '" + reader.TokenType + "' in input string");
            }
        }

        static object ReadValue(Type type, JsonData json)
        {
            Type under = Nullable.GetUnderlyingType(type);
            if (json == null)
            {
                if (!type.IsValueType || under != null) return null;
                throw new JsonException("Can't assign null to an instance of type " + type);
            }
            if (under != null) type = under;
            if (type == typeof(JsonData)) return json;

            switch (json.m_Type)
            {
                case JsonType.String:
                {
                    string s = (string)json.m_Value;
                    if (type == typeof(string) || type == typeof(object)) return s;
                    if (type == typeof(DateTime)) return ReadDateTime(s);
                    // A string fills a char only when it has exactly one character, and any other
                    // length ends in JsonException. LitJson's string-to-char importer throws
                    // FormatException from Convert.ToChar instead.
                    if (type == typeof(char) && s.Length == 1) return s[0];
                    if (type.IsEnum)
                    {
                        try { return Enum.Parse(type, s); }
                        catch (ArgumentException) { }
                    }
                    break;
                }
                case JsonType.Int:
                case JsonType.Long:
                case JsonType.Double:
                {
                    if (type == typeof(object)) return json.m_Value;
                    if (type.IsEnum) return Enum.ToObject(type, ReadNumber(json, Enum.GetUnderlyingType(type)));
                    if (type.IsPrimitive && type != typeof(bool) && type != typeof(char) && type != typeof(IntPtr) && type != typeof(UIntPtr)
                        || type == typeof(decimal))
                        return ReadNumber(json, type);
                    break;
                }
                case JsonType.Boolean:
                    if (type == typeof(bool) || type == typeof(object)) return json.m_Value;
                    break;
                case JsonType.Array:
                    if (type.IsArray)
                    {
                        Type elem = type.GetElementType();
                        Array arr = Array.CreateInstance(elem, json.m_Array.Count);
                        for (int i = 0; i < json.m_Array.Count; i++) arr.SetValue(ReadValue(elem, json.m_Array[i]), i);
                        return arr;
                    }
                    if (typeof(IList).IsAssignableFrom(type) && !type.IsAbstract && !type.IsInterface)
                    {
                        Type elem = ElementType(type, typeof(IList<>), 0);
                        IList list = (IList)Activator.CreateInstance(type);
                        foreach (JsonData item in json.m_Array) list.Add(ReadValue(elem, item));
                        return list;
                    }
                    if (type == typeof(object)) return json;
                    break;
                case JsonType.Object:
                    if (typeof(IDictionary).IsAssignableFrom(type) && !type.IsAbstract && !type.IsInterface)
                    {
                        Type keyType = ElementType(type, typeof(IDictionary<,>), 0);
                        Type valueType = ElementType(type, typeof(IDictionary<,>), 1);
                        IDictionary dict = (IDictionary)Activator.CreateInstance(type);
                        foreach (string key in json.m_Keys) dict[ReadKey(keyType, key)] = ReadValue(valueType, json.m_Object[key]);
                        return dict;
                    }
                    if (type == typeof(object)) return json;
                    if (type.IsAbstract || type.IsInterface || type.IsPrimitive || type == typeof(string)) break;
                    return ReadObject(type, json);
            }
            throw new JsonException("Can't assign value '" + json + "' (type " + json.m_Type + ") to type " + type);
        }

        static object ReadObject(Type type, JsonData json)
        {
            object instance;
            try
            {
                instance = Activator.CreateInstance(type);
            }
            catch (MissingMethodException e)
            {
                throw new JsonException("Can't create an instance of type " + type, e);
            }
            Dictionary<string, Member> byName = GetMembers(type).ByName;
            foreach (string key in json.m_Keys)
            {
                Member m;
                if (!byName.TryGetValue(key, out m) || !m.CanWrite) continue;
                m.SetValue(instance, ReadValue(m.Type, json.m_Object[key]));
            }
            return instance;
        }

        static object ReadNumber(JsonData json, Type type)
        {
            object v = json.m_Value;
            try
            {
                if (type == typeof(double)) return Convert.ToDouble(v, CultureInfo.InvariantCulture);
                if (type == typeof(float)) return v is double ? (float)(double)v : Convert.ToSingle(v, CultureInfo.InvariantCulture);
                if (v is double && type != typeof(decimal))
                {
                    double d = (double)v;
                    if (Math.Floor(d) != d) throw new OverflowException();
                }
                return Convert.ChangeType(v, type, CultureInfo.InvariantCulture);
            }
            catch (OverflowException e)
            {
                throw new JsonException("Can't assign value '" + json + "' (type " + json.m_Type + ") to type " + type, e);
            }
        }

        static object ReadDateTime(string s)
        {
            try
            {
                return DateTime.Parse(s, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            }
            catch (FormatException e)
            {
                throw new JsonException("Can't read '" + s + "' as a DateTime", e);
            }
        }

        static object ReadKey(Type keyType, string key)
        {
            if (keyType == typeof(string) || keyType == typeof(object)) return key;
            if (keyType.IsEnum) return Enum.Parse(keyType, key);
            return Convert.ChangeType(key, keyType, CultureInfo.InvariantCulture);
        }

        /// <summary>The generic argument of the collection interface a type implements, or object.</summary>
        static Type ElementType(Type type, Type genericInterface, int index)
        {
            foreach (Type i in type.GetInterfaces())
            {
                if (i.IsGenericType && i.GetGenericTypeDefinition() == genericInterface) return i.GetGenericArguments()[index];
            }
            return typeof(object);
        }

        /// <summary>Public instance properties (no indexers) then public instance fields, in LitJson's order
        /// (static fields are left out: reading would overwrite them).</summary>
        static TypeMembers GetMembers(Type type)
        {
            lock (s_Members)
            {
                TypeMembers members;
                if (s_Members.TryGetValue(type, out members)) return members;
                members = new TypeMembers();
                // Static properties are left out as well, while LitJson's GetProperties() call
                // with no flags also takes public static ones.
                foreach (PropertyInfo p in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    // Indexers are recognised by their parameters, so a plain property named Item
                    // is mapped here, while LitJson skips every property with that name.
                    if (p.GetIndexParameters().Length > 0 || members.ByName.ContainsKey(p.Name)) continue;
                    Add(members, new Member { Name = p.Name, Type = p.PropertyType, Property = p, CanRead = p.CanRead, CanWrite = p.CanWrite });
                }
                foreach (FieldInfo f in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    if (members.ByName.ContainsKey(f.Name)) continue;
                    Add(members, new Member { Name = f.Name, Type = f.FieldType, Field = f, CanRead = true, CanWrite = true });
                }
                s_Members[type] = members;
                return members;
            }
        }

        static void Add(TypeMembers members, Member m)
        {
            members.Ordered.Add(m);
            members.ByName[m.Name] = m;
        }
    }
}
