// Stand-in for Unity's UnityEngine.Networking web requests: real HTTP (or file) requests that complete over frames.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        private byte[] _data;

        public byte[] data
        {
            get { return _data; }
        }

        internal virtual void Receive(byte[] bytes)
        {
            _data = bytes;
        }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
    }

    public sealed class DownloadHandlerAssetBundle : DownloadHandler
    {
        private AssetBundle _assetBundle;

        public AssetBundle assetBundle
        {
            get
            {
                if (_assetBundle == null && data != null)
                {
                    _assetBundle = AssetBundle.LoadFromMemory(data);
                }
                return _assetBundle;
            }
        }

        public static AssetBundle GetContent(UnityWebRequest www)
        {
            var handler = www.downloadHandler as DownloadHandlerAssetBundle;
            return handler == null ? null : handler.assetBundle;
        }
    }

    public class UploadHandler
    {
        internal byte[] Data;

        public byte[] data
        {
            get { return Data; }
        }

        public string contentType { get; set; } = "application/octet-stream";
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data)
        {
            Data = data;
        }
    }

    public sealed class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation(UnityWebRequest webRequest)
        {
            this.webRequest = webRequest;
        }

        public UnityWebRequest webRequest { get; private set; }
    }

    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET";
        public const string kHttpVerbPOST = "POST";

        private readonly Dictionary<string, string> _headers = new Dictionary<string, string>();
        private Task<WebResult> _task;
        private WebResult _result;
        private long _cacheVersion = -1;

        public UnityWebRequest()
        {
            method = kHttpVerbGET;
        }

        public UnityWebRequest(string url) : this()
        {
            this.url = url;
        }

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public string url { get; set; }

        public string method { get; set; }

        public DownloadHandler downloadHandler { get; set; }

        public UploadHandler uploadHandler { get; set; }

        public bool isDone
        {
            get { return Result() != null; }
        }

        public bool isError
        {
            get { return Result() != null && _result.Status == 0 && _result.Error != null; }
        }

        public string error
        {
            get { return Result() == null ? null : _result.Error; }
        }

        public long responseCode
        {
            get { return Result() == null ? 0 : _result.Status; }
        }

        public float downloadProgress
        {
            // In this stub progress jumps straight from 0 to 1 when the request completes, unlike
            // Unity, which reports fractional progress during the download.
            get { return Result() == null ? 0f : 1f; }
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri) { downloadHandler = new DownloadHandlerBuffer() };
        }

        /// <summary>
        /// This stub ignores the crc argument, whereas Unity checks a nonzero CRC against the
        /// downloaded bundle.
        /// </summary>
        public static UnityWebRequest GetAssetBundle(string uri, uint version, uint crc)
        {
            return new UnityWebRequest(uri) { downloadHandler = new DownloadHandlerAssetBundle(), _cacheVersion = version };
        }

        public static byte[] SerializeSimpleForm(Dictionary<string, string> formFields)
        {
            var pairs = formFields.Select(f => WebUtility.UrlEncode(f.Key) + "=" + WebUtility.UrlEncode(f.Value));
            return Encoding.UTF8.GetBytes(string.Join("&", pairs));
        }

        public void SetRequestHeader(string name, string value)
        {
            _headers[name] = value;
        }

        public AsyncOperation Send()
        {
            var headers = new Dictionary<string, string>();
            if (uploadHandler != null)
            {
                headers["Content-Type"] = uploadHandler.contentType;
            }
            foreach (var header in _headers)
            {
                headers[header.Key] = header.Value;
            }
            var cacheFile = _cacheVersion < 0 ? null : WebFetch.CacheFile(url, _cacheVersion);
            _task = WebFetch.Start(method, url, uploadHandler == null ? null : uploadHandler.Data, headers, cacheFile);
            var operation = new UnityWebRequestAsyncOperation(this);
            operation.Poll(() => isDone);
            return operation;
        }

        private WebResult Result()
        {
            if (_result == null && _task != null && _task.IsCompleted)
            {
                _result = _task.Result;
                if (downloadHandler != null)
                {
                    downloadHandler.Receive(_result.Body);
                }
            }
            return _result;
        }

        /// <summary>
        /// The body is empty in this stub, unlike Unity, whose Dispose releases the request's
        /// native resources.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
