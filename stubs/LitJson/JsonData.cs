// Stand-in for LitJson's JsonData: a JSON value (object with keys in insertion order, array, string,
// int, long, double, bool) with LitJson's indexers, conversions and ToJson.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace LitJson
{
    public class JsonData
    {
        JsonType m_Type;
        object m_Value;
        List<JsonData> m_List;
        List<string> m_Keys;
        Dictionary<string, JsonData> m_Dict;

        public JsonData() { }
        public JsonData(bool b) { m_Type = JsonType.Boolean; m_Value = b; }
        public JsonData(int n) { m_Type = JsonType.Int; m_Value = n; }
        public JsonData(long n) { m_Type = JsonType.Long; m_Value = n; }
        public JsonData(double d) { m_Type = JsonType.Double; m_Value = d; }
        public JsonData(string s) { m_Type = JsonType.String; m_Value = s; }

        public bool IsObject { get { return m_Type == JsonType.Object; } }
        public bool IsArray { get { return m_Type == JsonType.Array; } }
        public bool IsString { get { return m_Type == JsonType.String; } }
        public bool IsInt { get { return m_Type == JsonType.Int; } }
        public bool IsLong { get { return m_Type == JsonType.Long; } }
        public bool IsDouble { get { return m_Type == JsonType.Double; } }
        public bool IsBoolean { get { return m_Type == JsonType.Boolean; } }

        public JsonType GetJsonType() { return m_Type; }

        /// <summary>Turns this value into an empty one of the given type (nothing changes if it already is).</summary>
        public void SetJsonType(JsonType type)
        {
            if (m_Type == type) return;
            m_Type = type;
            m_Value = null;
            m_List = type == JsonType.Array ? new List<JsonData>() : null;
            m_Keys = type == JsonType.Object ? new List<string>() : null;
            m_Dict = type == JsonType.Object ? new Dictionary<string, JsonData>() : null;
            if (type == JsonType.Int) m_Value = 0;
            else if (type == JsonType.Long) m_Value = 0L;
            else if (type == JsonType.Double) m_Value = 0d;
            else if (type == JsonType.Boolean) m_Value = false;
        }

        void EnsureObject()
        {
            if (m_Type == JsonType.None) SetJsonType(JsonType.Object);
            if (m_Type != JsonType.Object) throw new InvalidOperationException("Instance of JsonData is not a dictionary");
        }

        void EnsureArray()
        {
            if (m_Type == JsonType.None) SetJsonType(JsonType.Array);
            if (m_Type != JsonType.Array) throw new InvalidOperationException("Instance of JsonData is not a list");
        }

        /// <summary>The keys of an object, in insertion order.</summary>
        public ICollection<string> Keys
        {
            get { EnsureObject(); return m_Keys.AsReadOnly(); }
        }

        public int Count
        {
            get
            {
                if (m_Type == JsonType.Array) return m_List.Count;
                if (m_Type == JsonType.Object) return m_Keys.Count;
                throw new InvalidOperationException("Instance of JsonData is not a list or a dictionary");
            }
        }

        public bool ContainsKey(string key)
        {
            EnsureObject();
            return m_Dict.ContainsKey(key);
        }

        public JsonData this[string key]
        {
            get { EnsureObject(); return m_Dict[key]; }
            set
            {
                EnsureObject();
                if (!m_Dict.ContainsKey(key)) m_Keys.Add(key);
                m_Dict[key] = value;
            }
        }

        /// <summary>The n-th element of an array, or the n-th value of an object.</summary>
        public JsonData this[int index]
        {
            get
            {
                if (m_Type == JsonType.Object) return m_Dict[m_Keys[index]];
                EnsureArray();
                return m_List[index];
            }
            set
            {
                if (m_Type == JsonType.Object) { m_Dict[m_Keys[index]] = value; return; }
                EnsureArray();
                m_List[index] = value;
            }
        }

        public int Add(object value)
        {
            EnsureArray();
            m_List.Add(ToJsonData(value));
            return m_List.Count - 1;
        }

        static JsonData ToJsonData(object value)
        {
            switch (value)
            {
                case null: return null;
                case JsonData jd: return jd;
                case bool b: return new JsonData(b);
                case int n: return new JsonData(n);
                case long l: return new JsonData(l);
                case double d: return new JsonData(d);
                case float f: return new JsonData((double)f);
                case string s: return new JsonData(s);
                default: throw new ArgumentException("Unable to wrap " + value.GetType() + " with JsonData");
            }
        }

        static InvalidCastException CastError(JsonData data, string to)
        {
            return new InvalidCastException("Instance of JsonData (" + data.m_Type + ") doesn't hold " + to);
        }

        public static implicit operator JsonData(bool data) { return new JsonData(data); }
        public static implicit operator JsonData(int data) { return new JsonData(data); }
        public static implicit operator JsonData(long data) { return new JsonData(data); }
        public static implicit operator JsonData(double data) { return new JsonData(data); }
        public static implicit operator JsonData(string data) { return new JsonData(data); }

        public static explicit operator bool(JsonData data)
        {
            if (data.m_Type != JsonType.Boolean) throw CastError(data, "a bool");
            return (bool)data.m_Value;
        }

        public static explicit operator int(JsonData data)
        {
            if (data.m_Type == JsonType.Int) return (int)data.m_Value;
            if (data.m_Type == JsonType.Long) return (int)(long)data.m_Value;
            throw CastError(data, "an int");
        }

        public static explicit operator long(JsonData data)
        {
            if (data.m_Type == JsonType.Long) return (long)data.m_Value;
            if (data.m_Type == JsonType.Int) return (int)data.m_Value;
            throw CastError(data, "a long");
        }

        /// <summary>A double, or a whole number read as one.</summary>
        public static explicit operator double(JsonData data)
        {
            // LitJson's double conversion throws unless the value holds a double; this one also
            // converts Int and Long values.
            if (data.m_Type == JsonType.Double) return (double)data.m_Value;
            if (data.m_Type == JsonType.Int) return (int)data.m_Value;
            if (data.m_Type == JsonType.Long) return (long)data.m_Value;
            throw CastError(data, "a double");
        }

        public static explicit operator string(JsonData data)
        {
            // A null JsonData gives a null string here. LitJson reads the value's type first, so
            // it throws NullReferenceException on null instead.
            if (data == null) return null;
            if (data.m_Type != JsonType.String) throw CastError(data, "a string");
            return (string)data.m_Value;
        }

        public string ToJson()
        {
            StringBuilder sb = new StringBuilder();
            Write(this, sb);
            return sb.ToString();
        }

        static readonly JsonSerializerOptions s_StringOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        // Doubles keep a decimal point so that they read back as doubles.
        static void Write(JsonData data, StringBuilder sb)
        {
            if (data == null) { sb.Append("null"); return; }
            switch (data.m_Type)
            {
                case JsonType.Object:
                    sb.Append('{');
                    for (int i = 0; i < data.m_Keys.Count; i++)
                    {
                        if (i > 0) sb.Append(',');
                        sb.Append(JsonSerializer.Serialize(data.m_Keys[i], s_StringOptions)).Append(':');
                        Write(data.m_Dict[data.m_Keys[i]], sb);
                    }
                    sb.Append('}');
                    break;
                case JsonType.Array:
                    sb.Append('[');
                    for (int i = 0; i < data.m_List.Count; i++)
                    {
                        if (i > 0) sb.Append(',');
                        Write(data.m_List[i], sb);
                    }
                    sb.Append(']');
                    break;
                case JsonType.String:
                    sb.Append(data.m_Value == null ? "null" : JsonSerializer.Serialize((string)data.m_Value, s_StringOptions));
                    break;
                case JsonType.Double:
                    string d = ((double)data.m_Value).ToString("R", CultureInfo.InvariantCulture);
                    // 3 is written as 3.0, and 1.5 and 1E+20 stay as they are. NaN and Infinity
                    // are written without a suffix here, while LitJson's writer checks only for
                    // '.' and 'E', so it appends .0 to them.
                    sb.Append(d.IndexOfAny(new[] { '.', 'E', 'N', 'I' }) < 0 ? d + ".0" : d);
                    break;
                case JsonType.Boolean:
                    sb.Append((bool)data.m_Value ? "true" : "false");
                    break;
                case JsonType.Int:
                case JsonType.Long:
                    sb.Append(Convert.ToString(data.m_Value, CultureInfo.InvariantCulture));
                    break;
                default:
                    sb.Append("null");
                    break;
            }
        }

        public override string ToString()
        {
            switch (m_Type)
            {
                // Objects, arrays and uninitialized values print as their JSON text here.
                // LitJson's ToString gives a fixed label for these instead of their contents.
                case JsonType.Object:
                case JsonType.Array:
                case JsonType.None:
                    return ToJson();
                case JsonType.String:
                    return (string)m_Value;
                default:
                    return Convert.ToString(m_Value, CultureInfo.InvariantCulture);
            }
        }
    }
}
