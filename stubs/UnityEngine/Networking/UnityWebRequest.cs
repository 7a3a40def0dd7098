// Stand-in for Unity's UnityEngine.Networking.UnityWebRequest and DownloadHandler. A request does real
// HTTP only when HostMap points its host at this machine; otherwise it ends at once as a network error.
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        internal byte[] m_Data = new byte[0];

        public byte[] data { get { return m_Data; } }
        public string text { get { return System.Text.Encoding.UTF8.GetString(m_Data); } }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequest m_Request;

        public UnityWebRequest webRequest { get { return m_Request; } }
    }

    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient s_Client = new HttpClient();

        readonly Dictionary<string, string> m_Headers = new Dictionary<string, string>();
        volatile bool m_Done;

        public string url;
        public string method = "GET";
        public int timeout;
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isDone { get { return m_Done; } }
        public bool isNetworkError { get { return m_Done && responseCode == 0 && error != null; } }
        public bool isHttpError { get { return responseCode >= 400; } }
        public DownloadHandler downloadHandler = new DownloadHandler();

        internal HttpContent m_Content;

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, "GET"); }

        public void SetRequestHeader(string name, string value) { m_Headers[name] = value; }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var op = new UnityWebRequestAsyncOperation { m_Request = this };
            string local = HostMap.Resolve(url);
            if (local == null)
            {
                error = "Cannot resolve destination host";
                m_Done = true;
                op.isDone = true;
                return op;
            }
            var msg = new HttpRequestMessage(new HttpMethod(method), local) { Content = m_Content };
            foreach (var h in m_Headers)
            {
                if (!msg.Headers.TryAddWithoutValidation(h.Key, h.Value) && m_Content != null)
                {
                    m_Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                }
            }
            var cts = new System.Threading.CancellationTokenSource();
            if (timeout > 0)
            {
                cts.CancelAfter(timeout * 1000);
            }
            s_Client.SendAsync(msg, cts.Token).ContinueWith(t =>
            {
                try
                {
                    HttpResponseMessage resp = t.Result;
                    downloadHandler.m_Data = resp.Content.ReadAsByteArrayAsync().Result;
                    responseCode = (long)resp.StatusCode;
                    error = resp.IsSuccessStatusCode ? null : "HTTP/1.1 " + responseCode;
                }
                catch (Exception e)
                {
                    error = e.GetBaseException().Message;
                }
                m_Done = true;
                op.isDone = true;
            });
            return op;
        }

        [Obsolete("Use SendWebRequest")]
        public UnityWebRequestAsyncOperation Send() { return SendWebRequest(); }

        /// <summary>
        /// Does nothing here; Unity's Dispose releases the request's native resources.
        /// </summary>
        public void Dispose() { }
    }
}
