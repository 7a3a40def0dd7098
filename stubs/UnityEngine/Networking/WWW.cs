// Stand-in for Unity's WWW and WWWForm (UnityEngine): a form post (fields and files, multipart) or a
// GET, through UnityWebRequest, so the same HostMap rule holds: unmapped hosts fail at once.
using System.Net.Http;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly MultipartFormDataContent m_Content = new MultipartFormDataContent();

        public void AddField(string fieldName, string value)
        {
            m_Content.Add(new StringContent(value ?? ""), fieldName);
        }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            // Unlike Unity, null fileName or mimeType get no default.
            var part = new ByteArrayContent(contents);
            part.Headers.TryAddWithoutValidation("Content-Type", mimeType);
            m_Content.Add(part, fieldName, fileName);
        }
    }

    /// <summary>Yielded in a coroutine, it waits (as an enumerator) until the request is done.</summary>
    public class WWW : System.Collections.IEnumerator, System.IDisposable
    {
        readonly UnityWebRequest m_Request;

        public WWW(string url) : this(url, null) { }

        public WWW(string url, WWWForm form)
        {
            m_Request = new UnityWebRequest(url, form == null ? "GET" : "POST") { m_Content = form?.m_Content };
            m_Request.SendWebRequest();
        }

        public bool isDone { get { return m_Request.isDone; } }
        public string error { get { return m_Request.error; } }
        public string text { get { return m_Request.downloadHandler.text; } }
        public byte[] bytes { get { return m_Request.downloadHandler.data; } }
        public object Current { get { return null; } }
        public bool MoveNext() { return !m_Request.isDone; }
        public void Reset() { }

        /// <summary>
        /// Empty, unlike Unity, which disposes the request.
        /// </summary>
        public void Dispose() { }
    }
}
