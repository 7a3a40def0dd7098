// Stand-in for Unity's TextAsset: a text file served by Resources.Load.
namespace UnityEngine
{
    /// <summary>
    /// Stores the text along with its UTF-8 bytes, each made from the other.
    /// </summary>
    public class TextAsset : Object
    {
        readonly string m_Text;
        readonly byte[] m_Bytes;

        public TextAsset(string text)
        {
            m_Text = text;
            m_Bytes = System.Text.Encoding.UTF8.GetBytes(text ?? "");
        }

        public TextAsset(byte[] bytes)
        {
            m_Bytes = bytes;
            m_Text = System.Text.Encoding.UTF8.GetString(bytes);
        }

        public string text { get { return m_Text; } }
        public byte[] bytes { get { return m_Bytes; } }
    }
}
