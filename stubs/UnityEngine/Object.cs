// Stand-in for Unity's UnityEngine.Object: the base of engine objects and assets, with Unity's
// "fake null" (a destroyed object compares equal to null), Instantiate, Destroy and the finders.
using System;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool m_Destroyed;
        string m_Name;

        public virtual string name { get { return m_Name; } set { m_Name = value; } }

        /// <summary>
        /// Identity hash codes can repeat between live objects, unlike Unity's instance IDs, which
        /// are unique.
        /// </summary>
        public int GetInstanceID() { return RuntimeHelpers.GetHashCode(this); }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }

        public static bool operator ==(Object x, Object y)
        {
            bool xn = IsNull(x), yn = IsNull(y);
            return xn || yn ? xn && yn : ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }
        public static implicit operator bool(Object exists) { return !IsNull(exists); }

        public override bool Equals(object other) { return other is Object o ? ReferenceEquals(this, o) : other == null && IsNull(this); }
        public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }

        public override string ToString()
        {
            return IsNull(this) ? "null" : name + " (" + GetType().Name + ")";
        }

        public static Object Instantiate(Object original) { return Engine.Clone(original, null); }
        public static Object Instantiate(Object original, Transform parent) { return Engine.Clone(original, parent); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Clone(original, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Engine.Clone(original, parent); }
        /// <summary>
        /// worldPositionStays is ignored here; Unity keeps the world position when it is true and
        /// the local one when false.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Engine.Clone(original, parent); }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T copy = (T)Engine.Clone(original, null);
            Transform t = copy is GameObject g ? g.transform : (copy as Component)?.transform;
            if (t != null)
            {
                t.position = position;
                t.rotation = rotation;
            }
            return copy;
        }

        /// <summary>Destroys the object at the end of the frame.</summary>
        public static void Destroy(Object obj) { Engine.Destroy(obj, 0); }
        public static void Destroy(Object obj, float t) { Engine.Destroy(obj, t); }
        public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component c ? c.gameObject : target as GameObject;
            if (go != null)
            {
                // The root is marked here; Unity only accepts a root object and warns otherwise.
                go.transform.root.gameObject.m_DontDestroy = true;
            }
        }

        public static Object FindObjectOfType(Type type) { return Engine.FindObjects(type).FirstOrDefault(); }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static T[] FindObjectsOfType<T>() where T : Object { return Engine.FindObjects(typeof(T)).Cast<T>().ToArray(); }
    }
}
