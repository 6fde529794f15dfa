// Stand-in of Unity's legacy networking: WWW (a UnityWebRequest sent at once) and WWWForm.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }

        /// <summary>The body as the engine sends a form without files: application/x-www-form-urlencoded, UTF-8.</summary>
        public byte[] data
        {
            get
            {
                string body = string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value)));
                return Encoding.UTF8.GetBytes(body);
            }
        }

        public Dictionary<string, string> headers
        {
            get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly UnityWebRequest request;

        public WWW(string url)
        {
            request = UnityWebRequest.Get(url);
            request.SendWebRequest();
        }

        public WWW(string url, WWWForm form)
        {
            request = UnityWebRequest.Post(url, form);
            request.SendWebRequest();
        }

        public bool isDone { get { return request.isDone; } }
        public override bool keepWaiting { get { return !request.isDone; } }
        /// <summary>Null unless the request failed (network or HTTP error).</summary>
        public string error { get { return request.error; } }
        public string text { get { return isDone ? request.downloadHandler.text : ""; } }
        public byte[] bytes { get { return isDone ? request.downloadHandler.data : new byte[0]; } }
        /// <summary>A blank texture (the stand-in decodes no images).</summary>
        public Texture2D texture { get { return new Texture2D(); } }

        public void Dispose() { request.Dispose(); }
    }
}
