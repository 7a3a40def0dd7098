// Stand-in for Unity's Android bridge (UnityEngine.AndroidJavaObject / AndroidJavaClass): there is no
// Java side; an object holds its class name and the static fields and calls made on it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public readonly string className;
        /// <summary>Static calls made, in order: method name and arguments.</summary>
        public readonly List<KeyValuePair<string, object[]>> calls = new List<KeyValuePair<string, object[]>>();
        readonly Dictionary<string, object> m_Statics = new Dictionary<string, object>();

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
        }

        public void CallStatic(string methodName, params object[] args)
        {
            calls.Add(new KeyValuePair<string, object[]>(methodName, args));
        }

        /// <summary>A static field: what was set, else a new object for an object field, else default.</summary>
        public FieldType GetStatic<FieldType>(string fieldName)
        {
            object v;
            if (!m_Statics.TryGetValue(fieldName, out v))
            {
                v = typeof(FieldType) == typeof(AndroidJavaObject) ? new AndroidJavaObject(className + "." + fieldName) : (object)default(FieldType);
                m_Statics[fieldName] = v;
            }
            return (FieldType)v;
        }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
