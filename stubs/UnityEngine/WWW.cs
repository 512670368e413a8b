// Stand-in for Unity's UnityEngine.WWW: a GET through the UnityWebRequest stand-in (same host rewriting), yieldable until done.
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, System.IDisposable
    {
        private readonly UnityWebRequest m_Request;

        public WWW(string url)
        {
            this.url = url;
            m_Request = UnityWebRequest.Get(url);
            m_Request.Send();
        }

        public string url { get; private set; }

        public override bool keepWaiting { get { return !m_Request.isDone; } }

        /// <summary>null on success; "Cannot connect..." or the HTTP status line ("404 Not Found") on failure.</summary>
        public string error
        {
            get
            {
                if (!m_Request.isDone) return null;
                string e = m_Request.error;
                if (e != null && e.StartsWith("HTTP/1.1 ")) return e.Substring("HTTP/1.1 ".Length);
                return e;
            }
        }

        public byte[] bytes { get { return m_Request.isDone && m_Request.downloadHandler.data != null ? m_Request.downloadHandler.data : new byte[0]; } }

        public string text { get { return m_Request.isDone ? m_Request.downloadHandler.text ?? "" : ""; } }

        /// <summary>A texture of the downloaded image's size (Texture2D.LoadImage of the bytes; 8x8 when they are no image, as Unity's error texture).</summary>
        public Texture2D texture
        {
            get
            {
                Texture2D t = new Texture2D(8, 8, TextureFormat.ARGB32, false);
                t.LoadImage(bytes);
                return t;
            }
        }

        public void LoadImageIntoTexture(Texture2D texture)
        {
            texture.LoadImage(bytes);
        }

        public void Dispose()
        {
            m_Request.Dispose();
        }
    }
}

namespace UnityEngine
{
    /// <summary>Stand-in for Unity's WWWForm: fields sent url-encoded (application/x-www-form-urlencoded).</summary>
    public class WWWForm
    {
        private readonly System.Text.StringBuilder m_Body = new System.Text.StringBuilder();

        public void AddField(string fieldName, string value)
        {
            if (m_Body.Length > 0) m_Body.Append('&');
            m_Body.Append(System.Uri.EscapeDataString(fieldName)).Append('=').Append(System.Uri.EscapeDataString(value ?? ""));
        }

        public byte[] data { get { return System.Text.Encoding.UTF8.GetBytes(m_Body.ToString()); } }

        public System.Collections.Generic.Dictionary<string, string> headers
        {
            get
            {
                System.Collections.Generic.Dictionary<string, string> h = new System.Collections.Generic.Dictionary<string, string>();
                h["Content-Type"] = "application/x-www-form-urlencoded";
                return h;
            }
        }
    }
}
