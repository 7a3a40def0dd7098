// Stand-in for NativeInvoker, the Java<->Unity bridge: there is no Java side. A call is kept as the
// message the bridge would send ({"method", "params", "callbackId"}) with its callback; a message from
// the native side (OnInvoker) answers the call whose callbackId it carries.
using System;
using System.Collections.Generic;
using LitJson;

public class NativeInvoker
{
    static NativeInvoker s_Instance;

    /// <summary>The messages sent to the native side, in order.</summary>
    public readonly List<JsonData> Sent = new List<JsonData>();
    readonly Dictionary<int, Action<JsonData>> m_Pending = new Dictionary<int, Action<JsonData>>();
    int m_NextId;

    public static NativeInvoker GetInstance()
    {
        if (s_Instance == null)
        {
            s_Instance = new NativeInvoker();
        }
        return s_Instance;
    }

    public void AsyncInvoker(string method, JsonData parms, Action<JsonData> callback)
    {
        var msg = new JsonData();
        msg["method"] = method;
        msg["params"] = parms;
        msg["callbackId"] = ++m_NextId;
        Sent.Add(msg);
        m_Pending[m_NextId] = callback;
    }

    public void OnInvoker(string data)
    {
        JsonData msg = JsonMapper.ToObject(data);
        Action<JsonData> callback;
        if (msg.IsObject && msg.ContainsKey("callbackId") && m_Pending.TryGetValue((int)msg["callbackId"], out callback))
        {
            m_Pending.Remove((int)msg["callbackId"]);
            callback?.Invoke(msg);
        }
    }
}
