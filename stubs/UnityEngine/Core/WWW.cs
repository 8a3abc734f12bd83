// Stand-in for UnityEngine.WWW (Unity engine): reads local files only; there is no network here.
using System;
using System.IO;

namespace UnityEngine
{
    public class WWW
    {
        private readonly byte[] data;

        public WWW(string url)
        {
            this.url = url;
            string path = url.StartsWith("file://") ? url.Substring("file://".Length) : null;
            if (path != null && File.Exists(path)) data = File.ReadAllBytes(path);
            else error = "Cannot open " + url;
        }

        public string url { get; }

        /// <summary>
        /// Always true here; Unity's WWW finishes loading over later frames.
        /// </summary>
        public bool isDone { get { return true; } }

        public string error { get; }

        public byte[] bytes { get { return data ?? new byte[0]; } }

        public string text { get { return data == null ? "" : System.Text.Encoding.UTF8.GetString(data); } }
    }
}
