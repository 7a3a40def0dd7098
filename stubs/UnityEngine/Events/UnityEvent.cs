// Stand-in for Unity's UnityEngine.Events: UnityAction, UnityEvent and UnityEvent<T0>, with runtime
// listeners (AddListener) and persistent listeners (set by prefab files: target + method + argument).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        /// <summary>A persistent listener: a method by name on a target, with an optional argument.</summary>
        public class PersistentCall
        {
            public Object target;
            public string method;
            public object argument;
        }

        /// <summary>Persistent listeners, called first (as Unity's serialized calls).</summary>
        public List<PersistentCall> persistentCalls = new List<PersistentCall>();

        public void AddPersistentListener(Object target, string method, object argument = null)
        {
            persistentCalls.Add(new PersistentCall { target = target, method = method, argument = argument });
        }

        protected void InvokePersistent(object[] eventArgs)
        {
            foreach (PersistentCall call in persistentCalls.ToArray())
            {
                if (call.target == null)
                {
                    continue;
                }
                MethodInfo found = null, other = null;
                // Methods are matched only by name and by taking zero or one parameter, and the
                // argument is then converted to that parameter's type; Unity matches the
                // serialized argument type as well.
                int want = call.argument != null || eventArgs.Length > 0 ? 1 : 0;
                for (Type t = call.target.GetType(); t != null; t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        int n = m.GetParameters().Length;
                        if (m.Name == call.method && n <= 1)
                        {
                            if (n == want) { found = found ?? m; } else { other = other ?? m; }
                        }
                    }
                }
                found = found ?? other;
                if (found == null)
                {
                    Debug.LogError("UnityEvent: no method " + call.method + " on " + call.target);
                    continue;
                }
                ParameterInfo[] ps = found.GetParameters();
                object[] args = new object[ps.Length];
                if (ps.Length == 1)
                {
                    object a = call.argument ?? (eventArgs.Length > 0 ? eventArgs[0] : null);
                    Type pt = ps[0].ParameterType;
                    args[0] = a == null || pt.IsInstanceOfType(a) ? a : pt.IsEnum ? Enum.Parse(pt, a.ToString()) : Convert.ChangeType(a, pt, System.Globalization.CultureInfo.InvariantCulture);
                }
                try
                {
                    found.Invoke(call.target, args);
                }
                catch (TargetInvocationException e)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        // Runtime listeners are not serialized: an Instantiate copy starts without them.
        [NonSerialized] List<UnityAction> m_Calls;

        List<UnityAction> Calls { get { return m_Calls ?? (m_Calls = new List<UnityAction>()); } }

        public void AddListener(UnityAction call) { Calls.Add(call); }
        public void RemoveListener(UnityAction call) { Calls.Remove(call); }
        public void RemoveAllListeners() { Calls.Clear(); }

        public void Invoke()
        {
            InvokePersistent(new object[0]);
            foreach (UnityAction a in Calls.ToArray())
            {
                a();
            }
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        // Runtime listeners are not serialized: an Instantiate copy starts without them.
        [NonSerialized] List<UnityAction<T0>> m_Calls;

        List<UnityAction<T0>> Calls { get { return m_Calls ?? (m_Calls = new List<UnityAction<T0>>()); } }

        public void AddListener(UnityAction<T0> call) { Calls.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { Calls.Remove(call); }
        public void RemoveAllListeners() { Calls.Clear(); }

        public void Invoke(T0 arg0)
        {
            InvokePersistent(new object[] { arg0 });
            foreach (UnityAction<T0> a in Calls.ToArray())
            {
                a(arg0);
            }
        }
    }
}
