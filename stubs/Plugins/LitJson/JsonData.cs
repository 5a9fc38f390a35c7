// Working replacement of LitJson.JsonData: one parsed JSON value (object, array, string, int, long, double or boolean); JSON null is a null reference.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace LitJson
{
    /// <summary>
    /// LitJson's JsonType is public and has a None member; here the enum is internal and has no
    /// None.
    /// </summary>
    internal enum JsonType
    {
        Object,
        Array,
        String,
        Int,
        Long,
        Double,
        Boolean
    }

    /// <summary>
    /// Unlike LitJson's JsonData, this class has no public constructor, setter or Add, so a value
    /// can only come from parsing and cannot be changed afterwards.
    /// </summary>
    public class JsonData
    {
        internal readonly JsonType m_Type;
        internal readonly object m_Value;
        internal readonly Dictionary<string, JsonData> m_Object;
        internal readonly List<string> m_Keys;
        internal readonly List<JsonData> m_Array;

        internal JsonData(JsonType type, object value)
        {
            m_Type = type;
            m_Value = value;
            if (type == JsonType.Object)
            {
                m_Object = new Dictionary<string, JsonData>(StringComparer.Ordinal);
                m_Keys = new List<string>();
            }
            else if (type == JsonType.Array)
            {
                m_Array = new List<JsonData>();
            }
        }

        internal void Put(string key, JsonData value)
        {
            if (!m_Object.ContainsKey(key)) m_Keys.Add(key);
            m_Object[key] = value;
        }

        public bool IsObject { get { return m_Type == JsonType.Object; } }
        public bool IsArray { get { return m_Type == JsonType.Array; } }
        public bool IsString { get { return m_Type == JsonType.String; } }
        public bool IsInt { get { return m_Type == JsonType.Int; } }
        public bool IsLong { get { return m_Type == JsonType.Long; } }
        public bool IsDouble { get { return m_Type == JsonType.Double; } }
        public bool IsBoolean { get { return m_Type == JsonType.Boolean; } }

        public int Count
        {
            get
            {
                if (m_Type == JsonType.Object) return m_Keys.Count;
                if (m_Type == JsonType.Array) return m_Array.Count;
                throw new InvalidOperationException("Instance of JsonData is not a collection");
            }
        }

        public ICollection<string> Keys
        {
            get
            {
                EnsureObject();
                return m_Keys.AsReadOnly();
            }
        }

        /// <summary>The member of an object; a key the object lacks throws KeyNotFoundException, as in LitJson.</summary>
        public JsonData this[string prop_name]
        {
            get
            {
                EnsureObject();
                return m_Object[prop_name];
            }
        }

        public JsonData this[int index]
        {
            get
            {
                if (m_Type == JsonType.Object) return m_Object[m_Keys[index]];
                if (m_Type != JsonType.Array) throw new InvalidOperationException("Instance of JsonData is not a list");
                return m_Array[index];
            }
        }

        public static explicit operator int(JsonData data)
        {
            if (data.m_Type != JsonType.Int) throw new InvalidCastException("Instance of JsonData doesn't hold an int");
            return (int)data.m_Value;
        }

        public static explicit operator string(JsonData data)
        {
            if (data.m_Type != JsonType.String) throw new InvalidCastException("Instance of JsonData doesn't hold a string");
            return (string)data.m_Value;
        }

        public string ToJson()
        {
            return JsonMapper.ToJson(this);
        }

        public override string ToString()
        {
            switch (m_Type)
            {
                case JsonType.Object: return "JsonData object";
                case JsonType.Array: return "JsonData array";
                // A double is printed with the invariant culture, so 0.5 gives "0.5" whatever the
                // culture; LitJson's ToString uses the current culture.
                case JsonType.Double: return ((double)m_Value).ToString(CultureInfo.InvariantCulture);
                default: return Convert.ToString(m_Value, CultureInfo.InvariantCulture);
            }
        }

        void EnsureObject()
        {
            if (m_Type != JsonType.Object) throw new InvalidOperationException("Instance of JsonData is not a dictionary");
        }
    }
}
