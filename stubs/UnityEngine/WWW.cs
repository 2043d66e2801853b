// Stand-in for Unity's WWW and WWWForm: a real HTTP (or file) request that is waited on as a yield instruction.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private readonly Task<WebResult> _task;
        private WebResult _result;
        private Texture2D _texture;
        private AssetBundle _assetBundle;

        public WWW(string url) : this(url, null, new Dictionary<string, string>(), null)
        {
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers) : this(url, postData, headers, null)
        {
        }

        private WWW(string url, byte[] postData, Dictionary<string, string> headers, string cacheFile)
        {
            this.url = url;
            _task = WebFetch.Start(postData == null ? "GET" : "POST", url, postData, headers, cacheFile);
        }

        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            return new WWW(url, null, new Dictionary<string, string>(), WebFetch.CacheFile(url, version));
        }

        public string url { get; private set; }

        public override bool keepWaiting
        {
            get { return !isDone; }
        }

        public bool isDone
        {
            get
            {
                if (_result == null && _task.IsCompleted)
                {
                    _result = _task.Result;
                }
                return _result != null;
            }
        }

        public string error
        {
            get { return isDone ? _result.Error : null; }
        }

        public byte[] bytes
        {
            get { return isDone ? _result.Body : new byte[0]; }
        }

        public string text
        {
            get { return new TextAsset(bytes, "").text; }
        }

        public Texture2D texture
        {
            get
            {
                if (_texture == null)
                {
                    _texture = new Texture2D(8, 8);
                    _texture.LoadImage(bytes);
                }
                return _texture;
            }
        }

        public AssetBundle assetBundle
        {
            get
            {
                if (_assetBundle == null && isDone && _result.Error == null)
                {
                    _assetBundle = AssetBundle.LoadFromMemory(_result.Body);
                }
                return _assetBundle;
            }
        }

        /// <summary>
        /// Unity's Dispose aborts a request that is still running. Here it does nothing, and the
        /// request goes on.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public sealed class WWWForm
    {
        private readonly List<KeyValuePair<string, object>> _fields = new List<KeyValuePair<string, object>>();

        public void AddField(string fieldName, string value)
        {
            _fields.Add(new KeyValuePair<string, object>(fieldName, value));
        }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            // This stub drops the file name and MIME type, which Unity's WWWForm sends with the
            // data.
            _fields.Add(new KeyValuePair<string, object>(fieldName, contents));
        }
    }
}
